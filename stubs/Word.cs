// Stand-in for Microsoft.Office.Interop.Word (Word is a host program that can't run here).
// It holds only what SuperAdmin/signature calls: Documents.Open reads a file, and SaveAs2
// writes a .docx holding that file's text (tags removed, one paragraph a line) with DocumentFormat.OpenXml.
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveFormat
    {
        wdFormatXMLDocument = 12
    }

    public class Application
    {
        public bool Visible { get; set; }

        public Documents Documents { get; } = new Documents();
    }

    public class Documents
    {
        public Document Open(string FileName, bool ReadOnly = false)
        {
            return new Document(File.ReadAllText(FileName));
        }
    }

    public class Document
    {
        private readonly string content;

        public Document(string content)
        {
            this.content = content;
        }

        public void SaveAs2(string FileName, WdSaveFormat FileFormat = WdSaveFormat.wdFormatXMLDocument)
        {
            string text = Regex.Replace(content, @"<(script|style|head)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<(br|/p|/div|/h\d|/li|/tr|/title)[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
            var lines = text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0);
            using (var docx = WordprocessingDocument.Create(FileName, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var body = new W.Body(lines.Select(l => new W.Paragraph(new W.Run(new W.Text(l)))));
                docx.AddMainDocumentPart().Document = new W.Document(body);
            }
        }
    }
}
