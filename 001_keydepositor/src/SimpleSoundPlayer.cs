using System;
using Android.Content;
using Android.Media;
using Java.IO;

namespace keydepositor
{
    /// <summary>
    /// Plays one sound, from a resource id or from a file URI, through an Android MediaPlayer. Play
    /// and Loop stop any current playback and then start it again, once or repeating. Stop pauses
    /// and rewinds rather than calling MediaPlayer.Stop, so the same player can start again without
    /// being prepared. A null URI or a missing file yields a player whose Start, Stop, SeekTo and
    /// Pause do nothing.
    /// </summary>
    public class SimpleSoundPlayer : ISoundPlayer
    {
        public SimpleSoundPlayer(Context context, int resId)
        {
            try
            {
                // Any exception here is written to the ControllerStates log and then swallowed.
                _mediaPlayer = MediaPlayer.Create(context, resId);
                _mediaPlayer.SetOnCompletionListener(new CompletionListener());
            }
            catch(Exception e)
            {
                ControllerStates.Instance.AddLog("SimpleSoundPlayer exception");
            }
        }

        public SimpleSoundPlayer(Context context, Android.Net.Uri uri)
        {
            // Checks the URI's path on the file system before creating a player, so a sound file
            // that is not there leads to silent playback instead of a real player.
            if (uri == null || !new File(uri.Path).Exists())
            {
                _mediaPlayer = new EmptyMediaPlayer();
                return;
            }
            _mediaPlayer = MediaPlayer.Create(context, uri);
            _mediaPlayer.SetOnCompletionListener(new CompletionListener());
        }

        public void Play()
        {
            Stop();
            _mediaPlayer.Looping = false;
            _mediaPlayer.Start();
        }

        public void Stop()
        {
            // Locks on the player instance so that two Stop calls cannot interleave the pause and
            // the rewind.
            lock (_mediaPlayer)
            {
                if (_mediaPlayer.IsPlaying)
                {
                    _mediaPlayer.Pause();
                    _mediaPlayer.SeekTo(0);
                }
            }
        }

        public void Loop()
        {
            Stop();
            _mediaPlayer.Looping = true;
            _mediaPlayer.Start();
        }

        private readonly MediaPlayer _mediaPlayer;

        /// <summary>
        /// Its handler is empty, so nothing runs when a one-shot sound finishes.
        /// </summary>
        private class CompletionListener : Java.Lang.Object, MediaPlayer.IOnCompletionListener
        {
            public void OnCompletion(MediaPlayer mp)
            {
            }
        }

        private class EmptyMediaPlayer : MediaPlayer
        {
            public override void Start() { }
            public override void Stop() { }
            public override void SeekTo(int msec) { }
            public override void Pause() { }
        }
    }
}
