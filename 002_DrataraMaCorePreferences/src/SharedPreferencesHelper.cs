/*
 * Wraps the app's default Android shared preferences: the constructor fetches that store once, the
 * getters read typed values and return the given default when a key is missing, and the setters
 * each write one key through a new editor. The kept context is used only to apply defaults from
 * preference XML resources.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Preferences;

namespace Dratara.Ma.Core.Preferences
{
    public class SharedPreferencesHelper
    {

        private readonly ISharedPreferences _sharedPreferences;
        private Context _context;

        public SharedPreferencesHelper(Context context)
        {
            _context = context;
            _sharedPreferences = PreferenceManager.GetDefaultSharedPreferences(context);
        }

        public void SetDefaultValues(List<int> preferences)
        {
            foreach (var preference in preferences)
            {
                // Passing true rereads each resource on every call, but only keys not already
                // stored get the XML defaults; existing values are left untouched.
                PreferenceManager.SetDefaultValues(_context, preference, true);
            }
        }

        public string GetStringPreference(string preferenceName, string defaultValue)
        {
            return _sharedPreferences.GetString(preferenceName, defaultValue);
        }

        public bool GetBooleanPreference(string preferenceName, bool defaultValue)
        {
            return _sharedPreferences.GetBoolean(preferenceName, defaultValue);
        }

        public int GetIntPreference(string preferenceName, int defaultValue)
        {
            return _sharedPreferences.GetInt(preferenceName, defaultValue);
        }

        public bool SetStringPreference(string preferenceName, string preferenceValue)
        {
            // Commit writes to storage before returning and reports whether it succeeded, so the
            // caller blocks until the write finishes; the other setters work the same way.
            return _sharedPreferences.Edit().PutString(preferenceName, preferenceValue).Commit();
        }

        public bool SetBooleanPreference(string preferenceName, bool preferenceValue)
        {
            return _sharedPreferences.Edit().PutBoolean(preferenceName, preferenceValue).Commit();
        }

        public bool SetIntPreference(string preferenceName, int preferenceValue)
        {
            return _sharedPreferences.Edit().PutInt(preferenceName, preferenceValue).Commit();
        }

    }
}
