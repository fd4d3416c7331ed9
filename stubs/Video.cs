// Stand-in for the engine's video player (UnityEngine.Video): it keeps a clip length and the time a
// play started, so the host can tell whether the clip is showing. No video is decoded.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        private float started_at = float.NegativeInfinity;

        public bool isLooping { get; set; } = true;
        /// <summary>The clip's length in seconds; the host gives it.</summary>
        public double length { get; set; }
        public int playCount { get; private set; }
        public bool isPlaying => isLooping ? !float.IsNegativeInfinity(started_at) : Time.time < started_at + length;

        public void Play()
        {
            started_at = Time.time;
            playCount++;
        }
    }
}
