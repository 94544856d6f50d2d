/*
 * Declares a class whose only member is a parameterless constructor with an empty body.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Graphics;

namespace keydepositor.Activities
{
    class AccompanimentDialog
    {
        
        public AccompanimentDialog()
        {
            
        }
    }
}
