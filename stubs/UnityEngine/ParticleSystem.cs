// Stand-in for UnityEngine.ParticleSystem: no particles; it keeps its emission settings.
namespace UnityEngine
{
    public sealed partial class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public float emissionRate { get; set; } = 10f;
        public Color startColor { get; set; } = new Color(1f, 1f, 1f, 1f);
    }
}
