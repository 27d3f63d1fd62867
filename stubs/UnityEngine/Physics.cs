// Stand-in for Unity's UnityEngine.Rigidbody and ForceMode: no simulation; what is pushed is stored (an impulse goes
// into velocity / angularVelocity, a continuous force into force / torque).
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic;
        public Vector3 force, torque;   // stand-in only: continuous forces / torques received

        public void AddForceAtPosition(Vector3 f, Vector3 position, ForceMode mode)
        {
            if (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange) velocity += f; else force += f;
            AddTorque(Vector3.Cross(position - transform.position, f), mode);
        }
        public void AddRelativeTorque(Vector3 t, ForceMode mode) => AddTorque(transform.rotation * t, mode);
        void AddTorque(Vector3 t, ForceMode mode)
        {
            if (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange) angularVelocity += t; else torque += t;
        }
    }
}
