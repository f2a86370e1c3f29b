// Stands in for UnityEngine.Video's VideoPlayer: no video exists here, so like a player without a clip it never starts playing.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public float targetCameraAlpha { get; set; } = 1f;

        public bool isPlaying
        {
            get { return false; }
        }

        public void Prepare()
        {
        }

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}
