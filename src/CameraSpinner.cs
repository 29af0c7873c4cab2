/*
 * Spins this transform around Y by spinSpeed degrees per second while enabled. On disable it snaps
 * back to identity rotation, so each showing starts from the same angle.
 */
using UnityEngine;

public class CameraSpinner : MonoBehaviour
{        
    [SerializeField]
    private bool shouldSpin = true;
    [SerializeField]
    private float spinSpeed = 0.1f;

    private void OnEnable()
    {
        shouldSpin = true;
    }

    private void OnDisable()
    {
        shouldSpin = false;
        transform.rotation = Quaternion.identity;
    }

    private void Update()
    {
        if(shouldSpin)
        {
            transform.Rotate(0, spinSpeed * Time.deltaTime, 0);
        }
    }
}
