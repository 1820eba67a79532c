/*
 * Forwards trigger and collision enter events on this object to the MBNumberedTri component that
 * Start looks up on main_cell, so both arrive at the same handlers.
 */
using UnityEngine;

public class MBInnerCollider : MonoBehaviour {

    public GameObject main_cell;

    MBNumberedTri _mb_numbered_tri;

	void Start () {
        _mb_numbered_tri = main_cell.GetComponent<MBNumberedTri>();
    }
	
	void Update () {
		
	}

    void OnTriggerEnter(Collider collider )
    {
        _mb_numbered_tri.OnTriggerEnter(collider);
    }

    void OnCollisionEnter(Collision collision)
    {
        _mb_numbered_tri.OnCollisionEnter(collision);
    }
}
