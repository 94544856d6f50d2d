using Android.Content;

namespace keydepositor
{
    /// <summary>
    /// Holds the context that the event database and the card reader fall back on.
    /// </summary>
    public class SplashActivity
    {
        public static Context apcontexts;
    }
}
