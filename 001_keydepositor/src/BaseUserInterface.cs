namespace keydepositor
{
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.Views;
    using Android.Widget;
    using System;

    /// <summary>
    /// Klasa implenentuje intefejs IUserInterface
    /// </summary>
    public class BaseUserInterface : IUserInterface
    {
        /// <summary>
        /// Metoda wyswietla diablog na ekranie telefonu
        /// </summary>
        /// <param name="context">Kontekst klasy</param>
        /// <param name="message">Wiadomosc wyswietlona w okienku</param>
        /// <param name="title">Tytul wyswietlony w okienku</param>
        /// <param name="cancelable">Okreslenie czy okno mozna zamknac za pomocÄ… przycisku</param>
        /// <param name="btnNeutral">Nazwa przycisku neutralnego - neutralny powoduje zamkniecie okna bez zadnego dodatkowego dziaĹ‚ania</param>
        /// <param name="neutral">Metoda wykonywana w przypadku naciscniecia przycisku neutralnego</param>
        public void ShowDialog(Context context, string message, string title, bool cancelable, string btnNeutral, Action neutral)
        {
            // Every dialog in this class is built on the same wrapped context and constant, so
            // they all look alike. Change the constant in all five places together.
            AlertDialog.Builder b = new AlertDialog.Builder(new ContextThemeWrapper(context, 16974055));

            //message
            if (!string.IsNullOrEmpty(message))
            {
                b.SetMessage(message);
            }

            //Title
            if (!string.IsNullOrEmpty(title))
            {
                b.SetTitle(title);
            }

            //Neutral
            if (!string.IsNullOrEmpty(btnNeutral))
            {
                // The neutral action is bound to the positive button slot. neutral must be
                // non-null whenever btnNeutral is given, or the tap throws.
                b.SetPositiveButton(btnNeutral, (sender, e) => { neutral(); });
            }

            // Back key and outside touches close the dialog only when cancelable is true. A button
            // tap closes it either way.
            b.SetCancelable(cancelable);

            // Built on the calling thread but shown through RunOnUiThread, so worker threads may
            // call this. context must be an Activity: the as-cast gives null for any other
            // Context, and the Show call then throws.
            var dialog = b.Create();

            (context as Activity).RunOnUiThread(() => dialog.Show());
        }

        /// <summary>
        /// Metoda wyswietla diablog na ekranie telefonu
        /// </summary>
        /// <param name="context">Kontekst klasy</param>
        /// <param name="message">Wiadomosc wyswietlona w okienku</param>
        /// <param name="title">Tytul wyswietlony w okienku</param>
        /// <param name="cancelable">Okreslenie czy okno mozna zamknac za pomocÄ… przycisku</param>
        /// <param name="btnPositive">Nazwa przycisku pozytywnego - pozytywny wykonuje metode wywolania</param>
        /// <param name="btnNegative">Nazwa przycisku negatywnego</param>
        /// <param name="positive">Metoda wykonywana w przypadku naciscniecia przycisku pozytywnego</param>
        /// <param name="negative">Metoda wykonywana w przypadku naciscniecia przycisku negatywnego</param>
        public void ShowDialog(Context context, string message, string title, bool cancelable, string btnPositive, string btnNegative, Action positive, Action negative)
        {
            AlertDialog.Builder b = new AlertDialog.Builder(new ContextThemeWrapper(context, 16974055));

            //message
            if (!string.IsNullOrEmpty(message))
            {
                b.SetMessage(message);
            }

            //Title
            if (!string.IsNullOrEmpty(title))
            {
                b.SetTitle(title);
            }

            //Positive
            if (!string.IsNullOrEmpty(btnPositive))
            {
                // Each button appears only if its text is non-empty. The matching action must then
                // be non-null, or the tap throws.
                b.SetPositiveButton(btnPositive, (sender, e) => { positive(); });
            }

            if (!string.IsNullOrEmpty(btnNegative))
            {
                b.SetNegativeButton(btnNegative, (sender, e) => { negative(); });
            }

            b.SetCancelable(cancelable);

            var dialog = b.Create();

            (context as Activity).RunOnUiThread(() => dialog.Show());
        }

        /// <summary>
        /// Shows elements as a tap list, and positive receives the zero-based index of the tapped
        /// item. elements must not be null; an empty array gives a dialog with no list.
        /// </summary>
        public void ShowDialog(Context context, string[] elements, string title, bool cancelable, string btnNegative, Action<int> positive)
        {
            AlertDialog.Builder b = new AlertDialog.Builder(new ContextThemeWrapper(context, 16974055));

            if(elements.Length != 0)
            {
                // The listener passes Android's which argument straight through, so it is the
                // index into elements.
                b.SetItems(elements, new DialogInterfaceOnClickListener(positive));
            }

            
            //Title
            if (!string.IsNullOrEmpty(title))
            {
                b.SetTitle(title);
            }

            if (!string.IsNullOrEmpty(btnNegative))
            {
                // Empty handler: the button only closes the dialog and runs no callback.
                b.SetNegativeButton(btnNegative, (sender, e) => { });
            }

            b.SetCancelable(cancelable);

            var dialog = b.Create();

            (context as Activity).RunOnUiThread(() => dialog.Show());
        }

        /// <summary>
        /// Metoda update'uje widok tekstowy w watku widoku
        /// </summary>
        /// <param name="view">Widok</param>
        /// <param name="text">Wiadomosc wyswietlona</param>
        public void UpdateTextView(TextView view, string text)
        {
            // Post queues the change on the view's UI thread, so any thread may call this. The
            // text changes on a later UI pass, not before the method returns.
            view.Post(() => { view.Text = text; });
        }

        /// <summary>
        /// Metoda update'uje widok tekstowy w watku widoku
        /// </summary>
        /// <param name="view">Widok</param>
        /// <param name="text">Wiadomosc wyswietlona</param>
        /// <param name="color">Kolor wiadomosci</param>
        public void UpdateTextView(TextView view, string text, Color color)
        {
            view.Post(() => { view.Text = text; view.SetTextColor(color); });
        }

        /// <summary>
        /// Metoda pokazuje toast w watku interfejsu
        /// </summary>
        /// <param name="context">Kontekst klasy</param>
        /// <param name="text">Wiadomosc wyswietlona</param>
        public void ShowToast(Context context, string text)
        {
            // Always uses the long duration. context must be an Activity, as for the dialogs.
            var toast = Toast.MakeText(context, text, ToastLength.Long);
            (context as Activity).RunOnUiThread(() => toast.Show());
        }

        /// <summary>
        /// Metoda pobiera wartosc wprowadzona do textview
        /// </summary>
        /// <param name="context">Kontekst Klasy</param>
        /// <param name="title">Tytul w textview</param>
        /// <param name="hint">Hint wyswietlony w polu do wpisania</param>
        /// <param name="btnPositive">Nazwa przycisku pozytywnego - pozytywny wykonuje metode wywolania</param>
        /// <param name="btnNegative">Nazwa przycisku negatywnego</param>
        /// <param name="positive">Metoda wykonywana po wcisnieciu przycisku pozytywnego</param>
        /// <param name="negative">Metoda wykonywana po wcisnieciu przycisku negatywnego</param>
        public void ShowTextInputDialog(Context context, string title, string hint, string btnPositive, string btnNegative, Action<string> positive, Action negative)
        {
            AlertDialog.Builder b = new AlertDialog.Builder(new ContextThemeWrapper(context, 16974055));

            //Title
            if (!string.IsNullOrEmpty(title))
            {
                b.SetTitle(title);
            }

            // A new view is made per call and captured by the positive handler, which reads Text
            // at tap time. positive therefore gets the field's content when the button is pressed.
            TextView textView = new EditText(context);

            //hint
            if (!string.IsNullOrEmpty(hint))
            {
                textView.Hint = hint;
            }

            //View
            b.SetView(textView);

            //Positive
            if (!string.IsNullOrEmpty(btnPositive))
            {
                b.SetPositiveButton(btnPositive, (sender, e) => { positive(textView.Text); });
            }

            if (!string.IsNullOrEmpty(btnNegative))
            {
                b.SetNegativeButton(btnNegative, (sender, e) => { negative(); });
            }

            // SetCancelable is not called here, so the builder's default (cancelable) applies,
            // unlike the other dialogs.
            var dialog = b.Create();

            (context as Activity).RunOnUiThread(() => dialog.Show());
        }

        /// <summary>
        /// Metoda wyswietla obracajĹ‚ĹĽ sie kĂłĹ‚eczko na ekranie telefonu
        /// </summary>
        /// <param name="context">Kontekst klasy</param>
        /// <param name="message">Wiadomosc wyswietlona w okienku</param>
        /// <param name="title">Tytul wyswietlony w okienku</param>
        /// <param name="cancelable">Okreslenie czy okno mozna zamknac za pomocÄ… przycisku</param>
        public ProgressDialog ShowProgress(Context context, string message, string title, bool cancelable)
        {
            // Returns the dialog so the caller can dismiss it later. Show is queued on the UI
            // thread, so the dialog may not be visible yet when this returns.
            ProgressDialog b = new ProgressDialog(new ContextThemeWrapper(context, 16974055));

            //message
            if (!string.IsNullOrEmpty(message))
            {
                b.SetMessage(message);
            }

            //Title
            if (!string.IsNullOrEmpty(title))
            {
                b.SetTitle(title);
            }

            b.SetCancelable(cancelable);

            (context as Activity).RunOnUiThread(() => b.Show());

            return b;
        }

        /// <summary>
        /// Adapter for SetItems, which takes a Java-side IDialogInterfaceOnClickListener. Deriving
        /// from Java.Lang.Object lets Android call it through the JNI bridge.
        /// </summary>
        class DialogInterfaceOnClickListener : Java.Lang.Object, IDialogInterfaceOnClickListener
        {
            readonly Action<int> _action;

            public DialogInterfaceOnClickListener(Action<int> action)
            {
                _action = action;
            }

            public void OnClick(IDialogInterface dialog, int which)
            {
                _action(which);
            }
        }
    }
}
