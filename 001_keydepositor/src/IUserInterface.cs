/*
 * Abstracts the user-interface helpers: alert dialogs with one or two buttons, a list dialog, text
 * view updates with an optional color, toasts, a text input dialog and a progress dialog. Every
 * dialog call takes the Context to show it in.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;

namespace keydepositor
{
    public interface IUserInterface
    {
        /// <summary>
        /// A single-button dialog; neutral runs when that button is pressed.
        /// </summary>
        void ShowDialog(Context context, string message, string title,
                        bool cancelable,
                        string btnNeutral,
                        Action neutral);

        /// <summary>
        /// A two-button dialog with a separate Action for each button.
        /// </summary>
        void ShowDialog(Context context, string message, string title,
                        bool cancelable,
                        string btnPositive,
                        string btnNegative,
                        Action positive,
                        Action negative);

        /// <summary>
        /// Shows a list of elements; the selection is reported as an int through which.
        /// </summary>
        void ShowDialog(Context context, string[] elements, string title,
                        bool cancelable,
                        string btnPositive,
                        Action<int> which);

        void UpdateTextView(TextView view, string text);
        void UpdateTextView(TextView view, string text, Color color);
        void ShowToast(Context context, string text);

        /// <summary>
        /// positive receives the entered text as a string; negative takes no arguments.
        /// </summary>
        void ShowTextInputDialog(Context context, string title, string hint,
            string btnPositive, string btnNegative,
            Action<string> positive,
             Action negative);
    
        /// <summary>
        /// Returns the ProgressDialog it shows, so the caller holds the handle needed to close it.
        /// </summary>
        ProgressDialog ShowProgress(Context context, string message, string title, bool cancelable);
    }
}
