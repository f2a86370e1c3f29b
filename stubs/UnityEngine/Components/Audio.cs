// Stand-in for UnityEngine.AudioSource and AudioClip (Unity engine): no sound device; a source holds its settings and whether it is playing, a clip holds its samples.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private float vol = 1f;
        private float pan;
        private bool playing;
        private float playStart;

        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        public float volume
        {
            get { return vol; }
            set { vol = Mathf.Clamp01(value); }
        }

        public float panStereo
        {
            get { return pan; }
            set { pan = Mathf.Clamp(value, -1f, 1f); }
        }

        // Playing from Play until Stop; a clip that does not loop ends after its length (at this pitch).
        public bool isPlaying
        {
            get
            {
                if (!playing || !isActiveAndEnabled)
                {
                    return false;
                }
                if (loop || clip == null || pitch == 0f)
                {
                    return true;
                }
                return (Time.time - playStart) * Mathf.Abs(pitch) < clip.length;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = true;
            playStart = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }

        // A one-shot plays beside the source's clip and does not change what the source reports.
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }

        // As Unity does: a temporary object at the point plays the clip and is destroyed when it ends.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip == null)
            {
                return;
            }
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length);
        }
    }

    public sealed class AudioClip : Object
    {
        private float[] data = new float[0];

        private AudioClip()
        {
        }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            clip.data = new float[lengthSamples * channels];
            return clip;
        }

        // Copies the interleaved samples in from the given sample frame; false if they do not fit.
        public bool SetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels;
            if (data == null || start < 0 || start + data.Length > this.data.Length)
            {
                Debug.LogError("AudioClip.SetData failed; the data does not fit in the clip");
                return false;
            }
            System.Array.Copy(data, 0, this.data, start, data.Length);
            return true;
        }
    }
}
