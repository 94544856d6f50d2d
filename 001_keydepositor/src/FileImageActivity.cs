/*
 * Lets the user walk the external storage and pick a file, then ends the activity with that file's
 * path. OnCreate sets up the list and opens the root. Show lists a folder and installs a new
 * FileAdapter. The click handler either calls Show again for a folder or returns the path of a
 * file. _files is shared by Show and the click handler and must keep the exact row order of the
 * adapter, because a click is resolved only by its position.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace keydepositor
{
    /// <summary>
    /// A file picker from the external storage: a folder row opens that folder ("..", the first
    /// row below the top, goes up); a file row returns its path in the extra "key".
    /// </summary>
    [Activity(Label = "FileImageActivity")]
    public class FileImageActivity : Activity
    {
        /// <summary>
        /// _top is the root: above it no parent row is offered, so the user can't leave it.
        /// </summary>
        private Java.IO.File _dir, _top;
        private List<Java.IO.File> _files;
        private ListView mListView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ListView);
            mListView = FindViewById<ListView>(Resource.Id.lstView);
            mListView.ItemClick += mListViewClick;
            _top = Android.OS.Environment.ExternalStorageDirectory;
            Show(_top);
        }

        private void Show(Java.IO.File dir)
        {
            _dir = dir;
            // ListFiles gives null when a folder can't be listed, and that folder is then shown as
            // empty. Sorting on !IsDirectory puts folders first, since false orders before true,
            // and then orders by name.
            _files = (dir.ListFiles() ?? new Java.IO.File[0]).OrderBy(f => !f.IsDirectory).ThenBy(f => f.Name).ToList();
            // For example, showing /a/b/c inserts /a/b at row 0.
            if (dir.Path != _top.Path)
                _files.Insert(0, new Java.IO.File(System.IO.Path.GetDirectoryName(dir.Path)));
            // The flag repeats the test above, so row 0 is labelled ".." exactly when it is the
            // parent entry.
            mListView.Adapter = new FileAdapter(this, _files, dir.Path != _top.Path);
        }

        private void mListViewClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Java.IO.File f = _files[e.Position];
            if (f.IsDirectory)
            {
                Show(f);
                return;
            }
            var intent = new Intent();
            intent.PutExtra("key", f.Path);
            // The result must be set before Finish for the calling activity to receive it.
            SetResult(Result.Ok, intent);
            Finish();
        }

        private class FileAdapter : BaseAdapter<Java.IO.File>
        {
            private Context mContext;
            private List<Java.IO.File> mItems;
            private bool mUp;
            public FileAdapter(Context context, List<Java.IO.File> items, bool up)
            {
                mContext = context;
                mItems = items;
                mUp = up;
            }
            public override int Count { get { return mItems.Count; } }
            public override long GetItemId(int position) { return position; }
            public override Java.IO.File this[int position] { get { return mItems[position]; } }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View row = convertView ?? LayoutInflater.From(mContext).Inflate(Resource.Layout.file_picker_list_item, null, false);
                Java.IO.File f = mItems[position];
                // For example, a folder "Music" shows as "Music/", while a file keeps its bare
                // name.
                row.FindViewById<TextView>(Resource.Id.file_picker_text).Text = mUp && position == 0 ? ".." : f.Name + (f.IsDirectory ? "/" : "");
                return row;
            }
        }
    }
}
