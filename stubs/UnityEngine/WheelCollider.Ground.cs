// Stand-in for WheelCollider's ground contact (isGrounded, and what GetGroundHit reports): the stand-in's world has a
// flat ground at Physics.groundHeight; a wheel touches it while its centre is no higher above it than its radius plus
// its suspension travel, so a car standing on the ground has its wheels grounded and a lifted or tilted car does not.
// What a grounded wheel stands on is the collider set as its ground (null: the bare ground).
namespace UnityEngine
{
    public sealed partial class WheelCollider
    {
        public Collider ground { get; set; }

        public bool isGrounded
        {
            get { return transform.position.y - Physics.groundHeight <= radius + suspensionDistance + 0.001f; }
        }
    }
}
