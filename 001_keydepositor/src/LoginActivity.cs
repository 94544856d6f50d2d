using System;
using System.Net;
using Android.App;
using Android.Content;
using Android.OS;
using Dratara.Ma.Core.Preferences;

namespace keydepositor
{
    /// <summary>
    /// The launcher. It holds the state that the web panel, the REST API and the screens share,
    /// and sets it up when the app starts.
    /// </summary>
    [Activity(Label = "@string/app_name", MainLauncher = true)]
    public class LoginActivity : Activity
    {
        public static Context apcontext;
        public static CustomPreferences _customPreferences;
        public static RACSDataBase _database;

        // The web panel's one session.
        public static bool webServerLogin;
        public static DateTime webServerLoginTime;
        public static IPAddress webServerClientIp;

        // The REST API's session.
        public static bool _serverlogin;
        public static DateTime _serverLoginTime;
        public static IPAddress _serverClientIp;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            apcontext = this;
            SplashActivity.apcontexts = this;
            // Opens the databases in FilesDir, creating or upgrading them.
            _database = new RACSDataBase(this);
            _database.CreateGeneralBase(this);
            _ = Config.AlarmDataBase.Instance;
            _customPreferences = new CustomPreferences(new SharedPreferencesHelper(this));
            SetContentView(Resource.Layout.LoginActivityLayout);
        }
    }
}
