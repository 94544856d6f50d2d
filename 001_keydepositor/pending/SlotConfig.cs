// Placeholder for SlotConfig and OnCloseEvent until issue 13 brings SlotConfig.cs in
// (GeneralSettingsActivity's slot menu); see keydepositor.csproj.
using System;
using Android.App;

namespace keydepositor
{
    public class SlotConfig : Activity { }

    public class OnCloseEvent : EventArgs { }
}
