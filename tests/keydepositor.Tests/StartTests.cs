/*
 * Starts the simulated device on a new data folder, checks that LoginActivity is the launcher and
 * shares its context with SplashActivity, and checks that a port set through the static
 * preferences is saved to the XML file that a new CustomPreferences reads back.
 */
using Android.Runtime;
using Xunit;

namespace keydepositor.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheStartMakesLoginActivityTheLauncherWithItsContextAndSettings()
        {
            var data = Device.Start();
            Assert.Equal(typeof(LoginActivity), AndroidHost.Launcher);
            Assert.StartsWith("== LoginActivity", HostShell.Screen());
            Assert.Same(LoginActivity.apcontext, SplashActivity.apcontexts);
            Assert.IsType<LoginActivity>(LoginActivity.apcontext);
            // The new helper built below reads the file from disk, so 8890 can only come back if
            // this assignment was written through.
            LoginActivity._customPreferences.PrefwwwPort = 8890;
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(data, "shared_prefs", "pl.dratara.keydepositor_preferences.xml")));
            Assert.Equal(8890, new CustomPreferences(new Dratara.Ma.Core.Preferences.SharedPreferencesHelper(Android.App.Application.Context)).PrefwwwPort);
        }
    }
}
