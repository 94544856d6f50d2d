using Android.App;

namespace keydepositor
{
    /// <summary>
    /// The main screen after login.
    /// </summary>
    public class MainActivity : Activity
    {
        /// <summary>
        /// Set by a screen opened from here when it finishes, so this screen knows it returns
        /// from the settings.
        /// </summary>
        public static bool _backfromsettings;

        /// <summary>
        /// Who caused an event, stored as the event's source type.
        /// </summary>
        public enum USER
        {
            ADMIN
        }
    }
}
