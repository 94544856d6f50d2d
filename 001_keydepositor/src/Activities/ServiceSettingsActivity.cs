/*
 * Shows the preferences defined in Resource.Xml.preferences. When the user goes back, it copies
 * four of the stored settings into ControllerStates.Instance so the controller's running state
 * uses them. The change listener is registered but empty, so edited values reach ControllerStates
 * only through the back handler.
 */
using Android.App;
using Android.Content;
using Android.Preferences;
using Dratara.Ma.Core.Preferences;

namespace keydepositor.Activities
{
    [Activity(Label = "ServiceSettingsActivity")]
    public class ServiceSettingsActivity : PreferenceActivity, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        private CustomPreferences _customPreferences;
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            PreferenceManager.GetDefaultSharedPreferences(this).RegisterOnSharedPreferenceChangeListener(this);

            AddPreferencesFromResource(Resource.Xml.preferences);
            _customPreferences = new CustomPreferences(new Dratara.Ma.Core.Preferences.SharedPreferencesHelper(this));
        }
        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
        }

        public override void OnBackPressed()
        {
            // The values are read from storage at this point, so whatever was last saved on the
            // preference screen is what gets copied.
            ControllerStates.Instance._PrefEMlock = _customPreferences.PrefEMlock;
            ControllerStates.Instance.prefRelogin = _customPreferences.PrefRelogin;
            ControllerStates.Instance.NoSlotLed = _customPreferences.PrefNoSlotLed;
            ControllerStates.Instance.NoSlotLock = _customPreferences.PrefNoSlotLock;
            base.OnBackPressed();
        }
    }
}
