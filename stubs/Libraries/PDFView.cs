// Stand-in for the PDF view library the app shows its manual with (Com.Joanzapata.Pdfview, a binding
// of android-pdfview): the view loads a PDF from the app's assets and shows its name and size.
using Android.Content;
using Android.Views;

namespace Com.Joanzapata.Pdfview
{
    public class PDFView : View
    {
        string _shown;
        public PDFView(Context context) : base(context) { }

        internal override string Shown => _shown;
        public Configurator FromAsset(string assetName) => new Configurator(this, assetName);

        public class Configurator : Java.Lang.Object
        {
            readonly PDFView _view;
            readonly string _asset;
            internal Configurator(PDFView view, string asset) { _view = view; _asset = asset; }

            public void Load()
            {
                using (var stream = _view.Context.Assets.Open(_asset))
                {
                    var buffer = new System.IO.MemoryStream();
                    stream.CopyTo(buffer);
                    _view._shown = $"{_asset} ({buffer.Length} bytes)";
                }
            }
        }
    }
}
