// Stand-in for Unity's UnityEngine.Rigidbody and ForceMode: no simulation; forces and torques are stored,
// impulses and velocity changes go straight into velocity / angularVelocity.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f;
        public bool isKinematic, useGravity = true;
        public Vector3 force, torque;   // stand-in only: continuous forces / torques added (Force, Acceleration) not yet simulated

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Impulse: velocity += f / mass; break;
                case ForceMode.VelocityChange: velocity += f; break;
                case ForceMode.Acceleration: force += f * mass; break;
                default: force += f; break;
            }
        }
        public void AddForceAtPosition(Vector3 f, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(f, mode);
            AddTorque(Vector3.Cross(position - transform.position, f), mode);
        }
        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse) angularVelocity += t / mass;
            else if (mode == ForceMode.VelocityChange) angularVelocity += t;
            else torque += mode == ForceMode.Acceleration ? t * mass : t;
        }
        public void AddRelativeTorque(Vector3 t, ForceMode mode = ForceMode.Force) => AddTorque(transform.rotation * t, mode);
    }
}
