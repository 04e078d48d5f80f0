// Stand-in for UnityEngine.Light, Flare, LensFlare, Projector, Terrain, LightProbes, LightmapData and LightmapSettings:
// plain holders of their settings (no lighting is computed).
namespace UnityEngine
{
    public sealed partial class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public Flare flare { get; set; }
    }

    public sealed partial class Flare : Object { }

    public sealed partial class LensFlare : Behaviour { }

    public sealed partial class Projector : Behaviour
    {
        public float farClipPlane { get; set; } = 100f;
        public Material material { get; set; }
    }

    public sealed partial class Terrain : Behaviour
    {
        public float basemapDistance { get; set; } = 1000f;
        public float heightmapPixelError { get; set; } = 5f;
    }

    public sealed partial class LightProbes : Object
    {
        LightProbes() { }
    }

    public sealed partial class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
        public Texture2D lightmapNear { get; set; }
    }

    public sealed partial class LightmapSettings
    {
        /// <summary>
        /// Each get returns this same array, so editing an element changes the stored set; Unity's
        /// getter returns a copy.
        /// </summary>
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
        public static LightProbes lightProbes { get; set; }
    }
}
