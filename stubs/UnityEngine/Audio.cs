// Stand-in for Unity's audio: sources keep their clip, volume and playing flag and make no sound.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        [SerializeField]
        private float volumeValue = 1;

        public float volume
        {
            get { return volumeValue; }
            set { volumeValue = Mathf.Clamp01(value); }
        }

        // A source with no clip does not start, as in Unity; nothing ends a clip on its own.
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class AudioClip : Object
    {
    }

    public static class AudioListener
    {
        public static float volume = 1;
        public static bool pause;
    }
}
