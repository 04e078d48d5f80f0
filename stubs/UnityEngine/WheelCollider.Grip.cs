// Stand-in for UnityEngine.WheelFrictionCurve and WheelCollider.sidewaysFriction: the curve is kept as set, nothing
// is simulated with it.
namespace UnityEngine
{
    public partial struct WheelFrictionCurve
    {
        public float extremumSlip { get; set; }
        public float extremumValue { get; set; }
        public float asymptoteSlip { get; set; }
        public float asymptoteValue { get; set; }
        public float stiffness { get; set; }
    }

    public sealed partial class WheelCollider
    {
        public WheelFrictionCurve sidewaysFriction { get; set; } = new WheelFrictionCurve { stiffness = 1f };
    }
}
