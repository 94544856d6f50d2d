// Stand-in for the preference screens of Android.Preferences (Mono.Android): PreferenceActivity builds
// its preferences from the app's Resources/xml/*.xml; each preference shows and writes its value in
// the default shared preferences, whose listeners then hear of the change.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace Android.Preferences
{
    /// <summary>
    /// A preference screen reads its XML into a flat list of preferences. Each preference reads and
    /// writes its value straight in the default shared preferences, falling back to the XML default
    /// on every read.
    /// </summary>
    public class Preference : Java.Lang.Object
    {
        internal ISharedPreferences Store;
        public string Key { get; internal set; }
        public string Title { get; set; }
        public string Summary { get; set; }
        public bool Enabled { get; set; } = true;
        internal string DefaultValue;

        /// <summary>A person sets this preference on the screen.</summary>
        internal virtual void Set(string value) => throw new ArgumentException(Key + " takes no value");
        internal virtual string Shown => Summary;
    }

    public class TwoStatePreference : Preference
    {
        public bool Checked
        {
            get => Store.GetBoolean(Key, DefaultValue == "true");
            set => Store.Edit().PutBoolean(Key, value).Commit();
        }
        internal override void Set(string value) => Checked = bool.Parse(value);
        internal override string Shown => (Checked ? "[x] " : "[ ] ") + Summary;
    }

    public class SwitchPreference : TwoStatePreference { }
    public class CheckBoxPreference : TwoStatePreference { }

    public class EditTextPreference : Preference
    {
        public string Text
        {
            get => Store.GetString(Key, DefaultValue);
            set => Store.Edit().PutString(Key, value).Commit();
        }
        internal override void Set(string value) => Text = value;
        internal override string Shown => Summary ?? Text;
    }

    public class ListPreference : Preference
    {
        internal string[] Entries = new string[0], EntryValues = new string[0];
        public string Value
        {
            get => Store.GetString(Key, DefaultValue);
            set => Store.Edit().PutString(Key, value).Commit();
        }
        public string Entry => Array.IndexOf(EntryValues, Value) is int i && i >= 0 && i < Entries.Length ? Entries[i] : null;

        /// <summary>Chooses an entry by its value or its text.</summary>
        internal override void Set(string value)
        {
            int i = Array.IndexOf(Entries, value);
            Value = i >= 0 ? EntryValues[i] : EntryValues.Contains(value) ? value
                : throw new ArgumentException(Key + ": one of " + string.Join(", ", EntryValues));
        }
        internal override string Shown => (Summary ?? Entry) + " {" + string.Join(", ", EntryValues) + "}";
    }

    public class PreferenceActivity : ListActivity
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        internal readonly List<Preference> Preferences = new List<Preference>();

        public void AddPreferencesFromResource(int preferencesResId)
        {
            var store = PreferenceManager.GetDefaultSharedPreferences(this);
            var doc = XDocument.Load(AndroidHost.ResourceFile("xml", AndroidHost.ResourceName("Xml", preferencesResId)));
            foreach (var e in doc.Root.Descendants())
            {
                string kind = e.Name.LocalName, key = (string)e.Attribute(A + "key");
                // Categories and nested screens are skipped, so every preference ends up in one
                // flat list rather than Android's hierarchy.
                if (kind.EndsWith("Category") || kind.EndsWith("Screen")) continue;
                Preference p = kind.Contains("Switch") ? new SwitchPreference() : kind.Contains("CheckBox") ? new CheckBoxPreference()
                    : kind.Contains("EditText") ? new EditTextPreference() : kind.Contains("List") ? new ListPreference() : new Preference();
                p.Store = store;
                p.Key = key;
                p.Title = Content.Res.Resources.Resolve((string)e.Attribute(A + "title"));
                p.Summary = Content.Res.Resources.Resolve((string)e.Attribute(A + "summary"));
                // The default only serves as a fallback when reading and is never written to the
                // store, whereas Android persists it when the preference is first attached.
                p.DefaultValue = (string)e.Attribute(A + "defaultValue");
                if (p is ListPreference l)
                {
                    l.Entries = Array((string)e.Attribute(A + "entries"));
                    l.EntryValues = Array((string)e.Attribute(A + "entryValues"));
                }
                Preferences.Add(p);
            }
        }

        static string[] Array(string reference) => reference == null ? new string[0]
            : Content.Res.Resources.Instance.GetStringArray(AndroidHost.ResourceId("Array", reference.Substring(reference.IndexOf('/') + 1)));

        public Preference FindPreference(string key) => Preferences.FirstOrDefault(p => p.Key == key);
    }
}

namespace Android.App
{
    public class ListActivity : Activity { }
}
