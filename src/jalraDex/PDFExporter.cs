/*
 * Renders a report to PDF bytes and emails the result as a base64 attachment, passing the config
 * as template data so that its serialized Line1 to Line4 reach the template.
 */
using TorvoVik.Data;
using TorvoVik.Data.Email;
using TorvoVik.UI;
using TorvoVik.Utils;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Syncfusion.Drawing;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Point = Xamarin.Forms.Point;

namespace jalraDex
{
    public static class PDFExporter
    {
        /// <summary>
        /// Create runs before the email settings are built because the preamble fills config.Team,
        /// Date and the Line fields, which the filename and template data then read. The result is
        /// whatever DXEmail.Send returns.
        /// </summary>
        public static async Task<bool> Export(PDFConfig config)
        {
            PDFReport report = new PDFReport();
            byte[] pdfbytes = report.Create(config);
            return await DXEmail.Send(new DXEmailConfig
            {
                FromAddress = DXString.Get("email.address"),
                FromName = DXString.Get("email.name"),
                ToAddress = config.Email,
                ToName = null,
                TemplateId = "YOUR_SENDGRID_TEMPLATE_ID",
                TemplateData = config,
                FileName = CreateFilename(config),
                FileData = Convert.ToBase64String(pdfbytes)
            });
        }

        /// <summary>
        /// Builds a name like "jalradex_{title}_{team}_{date}.pdf". ToFilename sanitizes the
        /// combined string.
        /// </summary>
        private static string CreateFilename(PDFConfig config)
        {
            string fulldate = DXUtils.FilenameFromDate(config.Date);
            return DXUtils.ToFilename($"jalradex_{config.Title}_{config.Team}_{fulldate}.pdf");
        }
    }
}
