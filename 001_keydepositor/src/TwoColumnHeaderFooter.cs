using iTextSharp.text;
using iTextSharp.text.pdf;

namespace keydepositor
{
    /// <summary>
    /// The page event of the events report's PDF (HTTPservice.generatePDF): every page gets
    /// HeaderLeft and HeaderRight in its top corners with the Title below them, and its page
    /// number at the bottom.
    /// </summary>
    class TwoColumnHeaderFooter : PdfPageEventHelper
    {
        public string Title { get; set; }
        public string HeaderLeft { get; set; }
        public string HeaderRight { get; set; }
        public Font HeaderFont { get; set; }

        public override void OnEndPage(PdfWriter writer, Document document)
        {
            PdfContentByte content = writer.DirectContent;
            Rectangle page = document.PageSize;
            float top = page.Top - document.TopMargin / 2;

            ColumnText.ShowTextAligned(content, Element.ALIGN_LEFT, new Phrase(HeaderLeft, HeaderFont), document.LeftMargin, top, 0);
            ColumnText.ShowTextAligned(content, Element.ALIGN_RIGHT, new Phrase(HeaderRight, HeaderFont), page.Right - document.RightMargin, top, 0);
            ColumnText.ShowTextAligned(content, Element.ALIGN_CENTER, new Phrase(Title, HeaderFont), page.Width / 2, top - 15, 0);
            ColumnText.ShowTextAligned(content, Element.ALIGN_CENTER, new Phrase(writer.PageNumber.ToString(), HeaderFont), page.Width / 2, document.BottomMargin / 2, 0);
        }
    }
}
