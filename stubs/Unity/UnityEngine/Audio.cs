// Stand-in for Unity's AudioSource and AudioClip: they hold their state and play nothing.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        private bool playing;

        /// <summary>Playing from Play() until Stop() (a clip has no length here); never without a clip.</summary>
        public bool isPlaying { get { return playing && clip != null; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }
}
