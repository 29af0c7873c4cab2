using UnityEngine;

public class Rotator : MonoBehaviour
{
    public float speed;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void Update()
    {
        // Speed is in degrees per second about the world-relative up axis of this transform.
        transform.Rotate(Vector3.up * speed * Time.deltaTime);
    }
}
