// Stand-in for UnityEngine.WheelCollider, WheelHit and PhysicMaterial: a wheel keeps its inputs, with which the physics
// step drives its body (Physics.Simulate.cs), and touches the ground as WheelCollider.Ground.cs says.
namespace UnityEngine
{
    public sealed partial class PhysicMaterial : Object { }

    public partial class Collider
    {
        public PhysicMaterial sharedMaterial { get; set; }
    }

    public partial struct WheelHit
    {
        public Collider collider { get; set; }
    }

    public sealed partial class WheelCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float suspensionDistance { get; set; } = 0.3f;
        public float steerAngle { get; set; }
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public bool GetGroundHit(out WheelHit hit) { hit = new WheelHit { collider = isGrounded ? ground : null }; return isGrounded; }
    }
}
