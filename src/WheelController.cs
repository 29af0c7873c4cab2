/*
 * Turns this transform each frame around rotateDirection, scaled by rotateSpeed per second, while
 * isRotating is true.
 */
using UnityEngine;

public class WheelController : MonoBehaviour
{   
    // Rotation
    public Vector3 rotateDirection;
    public float rotateSpeed;
    public bool isRotating;

    void Update()
    {
        if(isRotating)
        {
            transform.Rotate(rotateDirection * rotateSpeed * Time.deltaTime);
        }
    }
}
