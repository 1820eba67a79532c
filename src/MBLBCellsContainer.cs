using UnityEngine;

/// <summary>
/// Scrolls the cell grid vertically with the mouse wheel.
/// </summary>
public class MBLBCellsContainer : MonoBehaviour
{
    float WHEEL_SPEED = 2;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        if(scroll!=0)
        {
            float newY = 0;
            if(scroll>0)
            {
                newY = transform.localPosition.y + WHEEL_SPEED;
            }
            else
            {
                newY = transform.localPosition.y - WHEEL_SPEED;
            }
            // Each wheel event moves 2 units whatever its size, and the position stays within -56
            // to 0.
            newY = Mathf.Clamp( newY, -56, 0 );
            transform.localPosition = new Vector3(transform.localPosition.x,newY,transform.localPosition.z);
        }


    }
}
