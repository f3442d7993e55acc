// Stand-in for the engine (UnityEngine): audio. Nothing is heard; a playing source's time runs
// with the frames.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float time;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake = true;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        /// <summary>
        /// Keeps the time, so Play goes on from there.
        /// </summary>
        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        /// <summary>
        /// At the clip's end the source stops, or wraps to 0 when it loops.
        /// </summary>
        internal void Advance(float deltaTime)
        {
            if (!isPlaying)
                return;
            time += deltaTime;
            if (time >= clip.length)
            {
                time = 0;
                isPlaying = loop;
            }
        }
    }
}
