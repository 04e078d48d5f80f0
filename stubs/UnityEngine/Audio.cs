// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener: no sound; a source keeps its settings and
// counts as playing from Play until Stop, or until its clip's length has passed when not looping.
namespace UnityEngine
{
    public sealed partial class AudioClip : Object
    {
        AudioClip() { }
        public float length { get; set; }
    }

    public sealed partial class AudioSource : Behaviour
    {
        bool playing;
        float startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float dopplerLevel { get; set; } = 1f;

        public bool isPlaying
        {
            get { return playing && (loop || clip == null || Time.time <= startTime + clip.length / System.Math.Abs(pitch == 0f ? 1f : pitch)); }
        }

        public void Play() { playing = clip != null; startTime = Time.time; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public sealed partial class AudioListener : Behaviour { }
}
