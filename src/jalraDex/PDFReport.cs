/*
 * Builds a portrait PDF starting from one page: the logo at the top left, the uppercased title
 * beside it, the preamble below the logo and then every grid card stacked downward. It returns the
 * saved document as bytes.
 */
using TorvoVik.UI;
using TorvoVik.Utils;
using System;
using System.IO;
using Xamarin.Forms;
using Syncfusion.Drawing;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using PdfColor = Syncfusion.Pdf.Graphics.PdfColor;
using Point = Xamarin.Forms.Point;

namespace jalraDex
{
    public class PDFReport
    {
        /// <summary>
        /// Gap unit that PDFPreamble uses between its lines.
        /// </summary>
        public const float Spacing = 2;
        public const float TitleSpacing = 6;
        public const float TitleHt = 60;

        private const string LogoFile = "Images/logo1c.png";

        /// <summary>
        /// Set on each Create call to the document's first page.
        /// </summary>
        private PdfPage page;

        public byte[] Create(PDFConfig config)
        {
            PdfPageSettings pgset = new PdfPageSettings
            {
                Orientation = PdfPageOrientation.Portrait,
                Margins = new PdfMargins
                {
                    Left = 25, Right = 25,
                    Top = 10, Bottom = 10
                }
            };
            PdfDocument doc = new PdfDocument
            {
                PageSettings = pgset
            };
            page = doc.Pages.Add();
            float y = PDFUtils.DrawImage(page, LogoFile, 0, 0);
            string text = config.Title.ToUpper();
            // Drawn at the fixed point 130,1 beside the logo; its bottom is ignored because y
            // continues from the logo's bottom.
            PDFUtils.DrawText(page, text, PDFUtils.BoldFont, 12,
                PDFUtils.GetColor(DXStyle.Dark4), 130, 1);
            PDFPreamble preamble = new PDFPreamble(config, page);
            y = preamble.Draw(y + 4);
            y += 8;
            // Each card is preceded by a 20-point gap; a null card adds only that gap.
            foreach (GridCard card in config.Cards)
            {
                y += 20;
                y = DrawCard(doc, card, y);
            }
            // The document is saved to memory before Close(true) releases it.
            MemoryStream stream = new MemoryStream();
            doc.Save(stream);
            doc.Close(true);
            return stream.ToArray();
        }

        private float DrawCard(PdfDocument document, GridCard card, float y)
        {
            float cardy = y;
            if (card != null)
            {
                PDFGrid grid = new PDFGrid();
                cardy = grid.Draw(document, card, y);
            }
            return cardy;
        }
    }
}
