// Stand-in for Cinemachine's free-look camera: its two axis values, nothing rendered.
using UnityEngine;

namespace Cinemachine
{
    public struct AxisState
    {
        public float Value;
    }

    public class CinemachineFreeLook : MonoBehaviour
    {
        public AxisState m_XAxis;
        public AxisState m_YAxis = new AxisState { Value = 0.5f };
    }
}
