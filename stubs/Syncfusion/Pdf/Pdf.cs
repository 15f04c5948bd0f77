// Stand-in for Syncfusion.Pdf (Syncfusion PDF library): documents and pages handed on to PdfSharpCore,
// which writes the real PDF.
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharpCore;
using PdfSharpCore.Drawing;
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Pdf
{
    public enum PdfPageOrientation
    {
        Portrait = 0
    }

    public class PdfPageSettings
    {
        public PdfPageOrientation Orientation { get; set; }
        public PdfMargins Margins { get; set; } = new PdfMargins();
    }

    public class PageAddedEventArgs : EventArgs
    {
        public PdfPage Page { get; }

        internal PageAddedEventArgs(PdfPage page)
        {
            Page = page;
        }
    }

    public delegate void PageAddedEventHandler(object sender, PageAddedEventArgs args);

    public class PdfDocument
    {
        internal readonly PdfSharpCore.Pdf.PdfDocument Document = new PdfSharpCore.Pdf.PdfDocument();

        public PdfDocument()
        {
            Pages = new PdfDocumentPageCollection(this);
        }

        public PdfPageSettings PageSettings { get; set; } = new PdfPageSettings();

        public PdfDocumentPageCollection Pages { get; }

        public int PageCount => Pages.Count;

        public void Save(Stream stream)
        {
            Pages.Flush();
            Document.Save(stream, false);
        }

        public void Close(bool completely)
        {
            Pages.Flush();
            Document.Close();
            if (completely)
            {
                Document.Dispose();
            }
        }
    }

    public class PdfDocumentPageCollection
    {
        readonly PdfDocument document;
        readonly List<PdfPage> pages = new List<PdfPage>();

        internal PdfDocumentPageCollection(PdfDocument document)
        {
            this.document = document;
        }

        public event PageAddedEventHandler PageAdded;

        public PdfPage this[int i] => pages[i];

        internal int Count => pages.Count;

        public PdfPage Add()
        {
            var settings = document.PageSettings ?? new PdfPageSettings();
            var native = document.Document.AddPage();
            // Every page is A4 portrait, and PageSettings.Orientation is never read. Syncfusion
            // takes the page orientation from the page settings.
            native.Size = PageSize.A4;
            native.Orientation = PageOrientation.Portrait;
            var page = new PdfPage(document, native, settings.Margins ?? new PdfMargins());
            pages.Add(page);
            PageAdded?.Invoke(this, new PageAddedEventArgs(page));
            return page;
        }

        internal void Flush()
        {
            foreach (var page in pages)
            {
                page.Graphics.Flush();
            }
        }
    }

    public class PdfPage
    {
        internal readonly PdfDocument Document;
        internal readonly PdfSharpCore.Pdf.PdfPage Native;
        internal readonly PdfMargins Margins;

        internal PdfPage(PdfDocument document, PdfSharpCore.Pdf.PdfPage native, PdfMargins margins)
        {
            Document = document;
            Native = native;
            Margins = margins;
            Graphics = new PdfGraphics(this);
        }

        public PdfGraphics Graphics { get; }

        public SizeF GetClientSize()
        {
            return new SizeF((float)Native.Width.Point - Margins.Left - Margins.Right, (float)Native.Height.Point - Margins.Top - Margins.Bottom);
        }
    }
}
