/*
 * Raises OnCollisionDetected with the ball's GameObject whenever an object tagged "ball" enters
 * this wall, either as a trigger or through a physical collision; with no subscriber, nothing
 * happens.
 */
using UnityEngine;

public class MBBottomWall : MonoBehaviour {

    // Use this for initialization
    void Start () {
	}

    public event OnCollisionDetectedHandler OnCollisionDetected;

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "ball")
        {
            if (this.OnCollisionDetected != null)
            {
                this.OnCollisionDetected(collider.gameObject);
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.tag == "ball")
        {
            if(this.OnCollisionDetected != null)
            {
                this.OnCollisionDetected(collision.gameObject);
            }
        }
    }
}
