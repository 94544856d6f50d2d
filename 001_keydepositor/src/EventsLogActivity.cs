/*
 * Lists stored events for a date range and exports them as a PDF or a spreadsheet. Subclasses
 * change the layout, title, file name, heading kind, spinner contents and event source through the
 * virtual members; the base reads all events and has no spinner subjects. Filter loads on a pool
 * thread and installs the result as MainList on the UI thread. The export reuses that last loaded
 * list and subject name instead of reading again. Export writes the file, then copies or mails it,
 * and returns the text the UI shows as a toast.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using iTextSharp.text;
using iTextSharp.text.pdf;
using keydepositor.Adapters;
using MimeKit;
using Cell = DocumentFormat.OpenXml.Spreadsheet.Cell;
using Color = DocumentFormat.OpenXml.Spreadsheet.Color;
using Font = iTextSharp.text.Font;
using Row = DocumentFormat.OpenXml.Spreadsheet.Row;

namespace keydepositor
{
    /// <summary>
    /// The events log: the events between two dates ("yyyy.MM.dd", both days included) listed
    /// with their names, and exported through ExportReportDialog as a PDF or an Excel file kept
    /// in Utils.reportsFilePath, copied to the USB disk or mailed, as HTTPservice.generatePDF does
    /// for the web. KeyReportActivity, UserReportActivity and BoxReportActivity list the events of
    /// the key, user or box chosen in their spinner.
    /// </summary>
    [Activity(Label = "EventsLogActivity")]
    public class EventsLogActivity : Activity
    {
        /// <summary>
        /// Opened in OnCreate and passed to EventListAdapter for every row, both on screen and in
        /// the two file formats.
        /// </summary>
        protected RACSDataBase _database;
        // The spinner's subjects: names and their ids in the same order.
        protected List<string> mDialogItems2 = new List<string>();
        /// <summary>
        /// Filter reads this list and the names at the spinner's selected position, so both lists
        /// need equal length.
        /// </summary>
        protected List<long> mDialogIds2 = new List<long>();
        /// <summary>
        /// The events last shown, sorted by date; the export writes exactly these.
        /// </summary>
        private List<RACSEvent> MainList = new List<RACSEvent>();
        /// <summary>
        /// The spinner name that belonged to MainList's load, used as the name in a key report's
        /// heading.
        /// </summary>
        private string mCurrentName = "";
        private ListView mListView;
        private EditText _EditTextFrom;
        private EditText _EditTextTo;
        private Spinner mSpinner;
        private ProgressDialog progress;

        protected virtual int Layout => Resource.Layout.EventActivity;
        protected virtual string ReportTitle => GetString(Resource.String.EventReportAll);
        // The file name's start and the PDF heading's kind in generatePDF's numbering: 1 the
        // owner's events, 2 a key's, 3 boxes'.
        protected virtual string ReportName => "Event";
        protected virtual int ReportType => 1;

        // Fills the spinner's subjects.
        protected virtual void LoadSubjects()
        {
        }

        /// <summary>
        /// The base ignores subject and reads every event in the range.
        /// </summary>
        protected virtual List<RACSEvent> GetEvents(string from, string to, long subject)
        {
            return RACSEventDataBase.Instance.EDBGetAllEvents(from, to, false);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            _database = new RACSDataBase(this);
            // The layout is set before the FindViewById calls below; it comes from Layout, which
            // subclasses override.
            SetContentView(Layout);
            Title = ReportTitle;
            _EditTextFrom = FindViewById<EditText>(Resource.Id.editTextFrom);
            _EditTextTo = FindViewById<EditText>(Resource.Id.editTextTo);
            mListView = FindViewById<ListView>(Resource.Id.listView1);
            // KeySpinner is missing from layouts without a spinner, which leaves mSpinner null;
            // every later use checks for that.
            mSpinner = FindViewById<Spinner>(Resource.Id.KeySpinner);
            // Tapping a date field opens a picker whose callback writes the chosen date back into
            // that same field.
            _EditTextFrom.Click += (s, e) => DatePickerFragment.NewInstance(date => _EditTextFrom.Text = date).Show(FragmentManager, DatePickerFragment.TAG);
            _EditTextTo.Click += (s, e) => DatePickerFragment.NewInstance(date => _EditTextTo.Text = date).Show(FragmentManager, DatePickerFragment.TAG);
            FindViewById<Button>(Resource.Id.buttonFilter).Click += (s, e) => Filter();
            FindViewById<Button>(Resource.Id.ReportPdfChoose).Click += mExportClick;
            // Subjects are loaded before the adapter is built over mDialogItems2, so the spinner
            // starts with them.
            LoadSubjects();
            if (mSpinner != null)
                mSpinner.Adapter = new ArrayAdapter<string>(this, Resource.Layout.support_simple_spinner_dropdown_item_customlayout, mDialogItems2);

            // The last seven days, as StatisticActivity starts.
            _EditTextFrom.Text = DateTime.Now.AddDays(-7).ToString("yyyy.MM.dd");
            _EditTextTo.Text = DateTime.Now.ToString("yyyy.MM.dd");
            // The initial load uses the default week; if the spinner has no entries, Filter
            // returns early and the list stays empty.
            Filter();
        }

        /// <summary>
        /// Reads the events of the dates and subject on screen on a pool thread. Dates that don't
        /// parse, or an end before the start, are refused with a toast and the list stays.
        /// </summary>
        private void Filter()
        {
            DateTime from, to;
            // Both fields must match "yyyy.MM.dd" exactly; the text is then passed on as typed, in
            // that format.
            if (!DateTime.TryParseExact(_EditTextFrom.Text, "yyyy.MM.dd", CultureInfo.CurrentCulture, DateTimeStyles.None, out from)
                || !DateTime.TryParseExact(_EditTextTo.Text, "yyyy.MM.dd", CultureInfo.CurrentCulture, DateTimeStyles.None, out to))
            {
                Toast.MakeText(this, GetString(Resource.String.ValueFormatError), ToastLength.Long).Show();
                return;
            }
            // Equal days are allowed and give a one-day range.
            if (to < from)
            {
                Toast.MakeText(this, GetString(Resource.String.rangefrom_bigger_than_rangeto), ToastLength.Long).Show();
                return;
            }
            // No selection, as with an empty spinner, loads nothing and shows no message.
            if (mSpinner != null && mSpinner.SelectedItemPosition < 0)
                return;
            // Values are read from the views here on the UI thread; the worker below only gets
            // copies of them.
            long subject = mSpinner != null ? mDialogIds2[mSpinner.SelectedItemPosition] : 0;
            string name = mSpinner != null ? mDialogItems2[mSpinner.SelectedItemPosition] : "";
            string sfrom = _EditTextFrom.Text;
            string sto = _EditTextTo.Text;
            progress = ProgressDialog.Show(this, GetString(Resource.String.sWait), GetString(Resource.String.sLoading), false);
            ThreadPool.QueueUserWorkItem(o =>
            {
                // Sorting here makes the list order independent of the order GetEvents returns.
                List<RACSEvent> list = GetEvents(sfrom, sto, subject).OrderBy(x => x.Date).ToList();
                HTTPservice.displayBoxNameInLocale(list);
                RunOnUiThread(() =>
                {
                    // MainList and mCurrentName are replaced together, so an export pairs the list
                    // with the subject it was loaded for.
                    MainList = list;
                    mCurrentName = name;
                    mListView.Adapter = new EventListAdapter(this, _database, MainList);
                    progress.Dismiss();
                });
            });
        }

        /// <summary>
        /// Exports the listed events in the format and to the place ExportReportDialog gives.
        /// </summary>
        private void mExportClick(object sender, EventArgs e)
        {
            ExportReportDialog dialog = new ExportReportDialog();
            dialog.mOnExportReportDialogComplete += (s, args) =>
            {
                // Read when the dialog completes, so a Filter that finishes during the export does
                // not change what is written.
                List<RACSEvent> list = MainList;
                string name = mCurrentName;
                progress = ProgressDialog.Show(this, GetString(Resource.String.sWait), GetString(Resource.String.sLoading), false);
                ThreadPool.QueueUserWorkItem(o =>
                {
                    // Writing, copying and mailing run off the UI thread; only the dismissal and
                    // the toast go back to it.
                    string message = Export(list, name, args.FileFormat, args.FileDestination);
                    RunOnUiThread(() =>
                    {
                        progress.Dismiss();
                        Toast.MakeText(this, message, ToastLength.Long).Show();
                    });
                });
            };
            dialog.Show(FragmentManager.BeginTransaction(), "tad");
        }

        /// <summary>
        /// Writes the file (format 1 PDF, 2 Excel) into Utils.reportsFilePath, which keeps the
        /// newest ten, then copies it to the USB disk (destination 1) or mails it to the e-mail
        /// settings' first address (3); 2 leaves it there. Returns the message to show.
        /// </summary>
        private string Export(List<RACSEvent> list, string name, int format, int destination)
        {
            string dir = Utils.reportsFilePath;
            // CreateDirectory does nothing when the folder exists, so this also covers the first
            // report.
            Directory.CreateDirectory(dir);
            // Pruning happens before the new file is written, so it only sees earlier reports.
            Utils.leave10ReportFiles(dir);
            // With ReportName "Event" the name is "EventReport " plus a yyyyMMdd HHmmss stamp,
            // ending in .xlsx for format 2 and .pdf for any other value.
            string filename = ReportName + "Report " + DateTime.Now.ToString("yyyyMMdd HHmmss") + (format == 2 ? ".xlsx" : ".pdf");
            string path = Path.Combine(dir, filename);
            try
            {
                if (format == 2)
                    WriteExcel(path, list);
                else
                    WritePdf(path, list, name);
            }
            catch (Exception e)
            {
                // A failed write ends here, before any copy or mail, and only the exportfailed
                // message is shown.
                Console.WriteLine("report: " + e.Message);
                return GetString(Resource.String.exportfailed);
            }

            if (destination == 1)
            {
                // The mount path depends on Utils.ismd70.
                string usb = new Java.IO.File(Utils.ismd70 ? "/storage/usbdisk" : "/mnt/usb_storage/USB_DISK0/udisk0").ToString();
                try
                {
                    // A file of the same name on the disk is overwritten; any copy error maps to
                    // the USB error message.
                    File.Copy(path, Path.Combine(usb, filename), true);
                }
                catch (Exception)
                {
                    return GetString(Resource.String.exportReportUSBError);
                }
                return GetString(Resource.String.exportReportToUSBSuccesfull) + " " + filename;
            }
            if (destination == 3)
            {
                try
                {
                    // Mail failures, from connecting to sending, are caught here; the file stays
                    // in the reports folder.
                    Mail(path);
                }
                catch (Exception e)
                {
                    Console.WriteLine("report e-mail: " + e.Message);
                    return GetString(Resource.String.exportReportEmailError);
                }
                return GetString(Resource.String.exportReportTemail1Succesfull) + " " + LoginActivity._customPreferences.PrefEmailAddressTo1;
            }
            // Destination 2, or any other value, keeps the file in the reports folder only.
            return GetString(Resource.String.exportReportToSdSuccesfull) + " " + filename;
        }

        private void WritePdf(string path, List<RACSEvent> list, string name)
        {
            string owner = LoginActivity._customPreferences.PrefOwner;
            Font font = FontFactory.GetFont(KeyReportActivity.FONT, "Identity-H", true);
            TwoColumnHeaderFooter twoColumnHeaderFooter = new TwoColumnHeaderFooter();
            // Type 2 headings use the chosen key's name, with the general-purpose wording when
            // ControllerStates.GeneralPurpose is set. Other types use the owner, with the box
            // wording for 3 and the credential wording otherwise.
            if (ReportType == 2)
                twoColumnHeaderFooter.Title = "[" + name + "] " + GetString(ControllerStates.Instance.GeneralPurpose ? Resource.String.report_name_key_gp : Resource.String.report_name_key);
            else
                twoColumnHeaderFooter.Title = "[" + owner + "] " + GetString(ReportType == 3 ? Resource.String.report_name_box : Resource.String.report_name_credential);
            twoColumnHeaderFooter.HeaderFont = font;
            twoColumnHeaderFooter.HeaderLeft = owner;
            twoColumnHeaderFooter.HeaderRight = "1";

            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                // A4 with 25-point side margins and 60-point top and bottom margins.
                Document document = new Document(PageSize.A4, 25, 25, 60, 60);
                PdfWriter writer = PdfWriter.GetInstance(document, fs);
                // The page event is attached before Open, so it already applies to the first page.
                writer.PageEvent = twoColumnHeaderFooter;
                document.Open();
                document.Add(Separator());
                foreach (RACSEvent item in list)
                {
                    // Columns gives the same fields as the list row; the PDF prints the adapter's
                    // combined text, then column 1 on its own line.
                    string[] columns = EventListAdapter.Columns(this, _database, item);
                    document.Add(new Paragraph(EventListAdapter.Text(this, columns), font));
                    document.Add(new Paragraph(columns[1], font));
                    document.Add(Separator());
                }
                // The document is closed before the writer, and the FileStream only when the using
                // block ends, so the PDF is complete before its file is closed.
                document.Close();
                writer.Close();
            }
        }

        private static Paragraph Separator()
        {
            // The space gives the paragraph a line for the LineSeparator rule to sit on.
            Paragraph sep = new Paragraph(" ");
            sep.Add(new iTextSharp.text.pdf.draw.LineSeparator());
            return sep;
        }

        /// <summary>
        /// One sheet: a header row, then one row per event with its date, name, place, credential,
        /// key and value; styles as HTTPservice.GenerateStylesheet makes them.
        /// </summary>
        private void WriteExcel(string path, List<RACSEvent> list)
        {
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();
                // Style indexes used below: 0 is the default, 1 adds a thin border on every side,
                // and 2 is bold white text on the solid fill with that border. The first two fills
                // are the None and Gray125 entries that spreadsheet files reserve, which is why
                // the solid fill is index 2.
                workbookPart.AddNewPart<WorkbookStylesPart>().Stylesheet = new Stylesheet(
                    new Fonts(new DocumentFormat.OpenXml.Spreadsheet.Font(new FontSize { Val = 10 }),
                        new DocumentFormat.OpenXml.Spreadsheet.Font(new FontSize { Val = 10 }, new Bold(), new Color { Rgb = "FFFFFF" })),
                    new Fills(new Fill(new PatternFill { PatternType = PatternValues.None }), new Fill(new PatternFill { PatternType = PatternValues.Gray125 }),
                        new Fill(new PatternFill(new ForegroundColor { Rgb = new HexBinaryValue { Value = "66666666" } }) { PatternType = PatternValues.Solid })),
                    new Borders(new Border(), new Border(new LeftBorder(new Color { Auto = true }) { Style = BorderStyleValues.Thin },
                        new RightBorder(new Color { Auto = true }) { Style = BorderStyleValues.Thin }, new TopBorder(new Color { Auto = true }) { Style = BorderStyleValues.Thin },
                        new BottomBorder(new Color { Auto = true }) { Style = BorderStyleValues.Thin }, new DiagonalBorder())),
                    new CellFormats(new CellFormat(), new CellFormat { FontId = 0, FillId = 0, BorderId = 1, ApplyBorder = true },
                        new CellFormat { FontId = 1, FillId = 2, BorderId = 1, ApplyFill = true }));
                WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                SheetData sheetData = new SheetData();
                worksheetPart.Worksheet = new Worksheet(sheetData);
                // The Sheet's Id ties it to the worksheet part; there is one sheet, named after
                // ReportName.
                workbookPart.Workbook.AppendChild(new Sheets(new Sheet { Id = workbookPart.GetIdOfPart(worksheetPart), SheetId = 1, Name = ReportName }));

                int[] header = { Resource.String.events_table_header_timestamp, Resource.String.events_table_header_title, Resource.String.cabinet_with_parameters,
                    Resource.String.credential, Resource.String.key_table_header_name_key, Resource.String.value };
                // Six header cells in style 2, one per localized heading; each event row below
                // uses style 1.
                sheetData.AppendChild(new Row(header.Select(h => Cell(GetString(h), 2))));
                foreach (RACSEvent item in list)
                    sheetData.AppendChild(new Row(EventListAdapter.Columns(this, _database, item).Select(c => Cell(c, 1))));
                workbookPart.Workbook.Save();
            }
        }

        private static Cell Cell(string value, uint styleIndex)
        {
            // The style index selects an entry of the CellFormats list built in WriteExcel.
            return new Cell { CellValue = new CellValue(value), DataType = new EnumValue<CellValues>(CellValues.String), StyleIndex = styleIndex };
        }

        /// <summary>
        /// Sends the file with the e-mail settings, as generatePDF does.
        /// </summary>
        private void Mail(string path)
        {
            CustomPreferences prefs = LoginActivity._customPreferences;
            MimeMessage message = new MimeMessage();
            // The sender's address is also its display name; the only recipient is
            // PrefEmailAddressTo1.
            message.From.Add(new MailboxAddress(prefs.PrefEmailAddress, prefs.PrefEmailAddress));
            message.To.Add(new MailboxAddress(prefs.PrefEmailAddressTo1, prefs.PrefEmailAddressTo1));
            // The subject is the screen title, which OnCreate set from ReportTitle.
            message.Subject = Title;
            BodyBuilder body = new BodyBuilder { TextBody = GetString(Resource.String.report_sent_email_body) };
            body.Attachments.Add(path);
            message.Body = body.ToMessageBody();
            using (MailKit.Net.Smtp.SmtpClient client = new MailKit.Net.Smtp.SmtpClient())
            {
                // 20000 milliseconds: each network step gives up after 20 seconds instead of
                // holding the worker thread.
                client.Timeout = 20000;
                client.Connect(prefs.PrefEmailHost, prefs.PrefEmailPort, prefs.PrefEmailSSL);
                // An empty login skips authentication.
                if (prefs.PrefEmailLogin.Length > 0)
                    client.Authenticate(prefs.PrefEmailLogin, prefs.PrefEmailPass);
                client.Send(message);
                // Disconnect(true) ends the session politely before closing; any exception thrown
                // in this method reaches Export's catch.
                client.Disconnect(true);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The up arrow acts as Back.
            if (item.ItemId == Android.Resource.Id.Home)
                OnBackPressed();
            return base.OnOptionsItemSelected(item);
        }
    }
}
