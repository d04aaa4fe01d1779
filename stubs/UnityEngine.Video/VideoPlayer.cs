// Stand-in for the engine's video player: shows no picture; while playing, its frame advances
// with scaled time at the clip's frame rate and stops at the clip's end. With playOnAwake (on by
// default, as in the engine) it starts playing whenever its object becomes active.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public ulong frameCount;
        public double frameRate = 30;
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public bool playOnAwake = true;
        private long _frame;
        private float _playedAt;
        private bool _playing;

        public ulong frameCount => clip == null ? 0 : clip.frameCount;

        public bool isPlaying
        {
            get
            {
                if (_playing && frame >= (long)frameCount) Pause();
                return _playing;
            }
        }

        public long frame
        {
            get => _playing && clip != null ? System.Math.Min((long)frameCount, _frame + (long)((Time.time - _playedAt) * clip.frameRate)) : _frame;
            set
            {
                _frame = value;
                _playedAt = Time.time;
            }
        }

        public void Play()
        {
            _playedAt = Time.time;
            _playing = true;
        }

        public void Pause()
        {
            _frame = frame;
            _playing = false;
        }

        public void Stop()
        {
            _playing = false;
            _frame = 0;
        }
    }
}
