/*
 * Builds the device information report from a ready-made text and hands it to SaveStreamService,
 * either as a plain text stream or as a one-page Helvetica 12 PDF. SendPdfToMail builds the same
 * kind of PDF, writes it into the app cache directory and attaches it to an email draft. The file
 * name and mail subject come from the first sensor type that SensorsChecker reports, plus its
 * serial number and the current time. The stream save calls pass false for text and true for PDF.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using SolveTia.Sensors.VallatraLights;
using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Sensors.VallatraLights.RUSB;
using SolveTia.Services;
using SolveTia.Utils.Helpers;
using Syncfusion.Drawing;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Grid;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Parsing;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;


namespace SolveTia.ExportReports
{
    public class CompleteInformationsReport
    {

        /// <summary>
        /// Create txt file with all informations on device
        /// </summary>
        /// <param name="txt">Report text to write in the file</param>
        public async void ExportTxt(string txt)
        {
            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(txt);
            // StreamWriter buffers its output, so without Flush the stream could still be empty
            // when it is saved.
            writer.Flush();
            // Rewinds the stream after writing so the save service reads it from the first byte.
            stream.Position = 0;

            await SaveStreamService.Instance.SaveInformationsReportFile(stream, false);
        }
        public static async Task ExportPdf(string txt)
        {
            //create document
            PdfDocument document = new PdfDocument();
            PdfPage page = document.Pages.Add();
            PdfGraphics graphics = page.Graphics;
            PdfFont font = new PdfStandardFont(PdfFontFamily.Helvetica, 12);

            // Draws the whole text as one string from the top-left corner of the only page; no
            // further pages are added.
            graphics.DrawString(txt, font, PdfBrushes.Black, new PointF(0, 0));

            //save stream
            MemoryStream pdfStream = new MemoryStream();
            document.Save(pdfStream);
            // The document is closed once its bytes are in pdfStream, which stays open and goes to
            // the save service.
            document.Close(true);

            await SaveStreamService.Instance.SaveInformationsReportFile(pdfStream, true);
        }
        public async Task<bool> SendPdfToMail(string txt)
        {
            // Only ever set alongside the return value; the bool that is returned carries the
            // result.
            bool canSendMail;
            //get filename from sensor type and serial number
            string filename = SelectFilename();

            //Create PDF
            PdfDocument document = new PdfDocument();
            PdfPage page = document.Pages.Add();
            PdfGraphics graphics = page.Graphics;
            PdfFont font = new PdfStandardFont(PdfFontFamily.Helvetica, 12);

            graphics.DrawString(txt, font, PdfBrushes.Black, new PointF(0, 0));

            // Disposes the document and, through the inner using, the stream on every return path,
            // including the catch branches.
            using (document)
            {
                using (MemoryStream pdfStream = new MemoryStream())
                {
                    //save document
                    document.Save(pdfStream);
                    try
                    {
                        //prepare email
                        var message = new EmailMessage
                        {
                            Subject = filename,
                            
                        };
                        string name = (filename + ".pdf");
                        // The PDF is written to the cache directory so the email attachment can
                        // point at a real file path.
                        string path = Path.Combine(Microsoft.Maui.Storage.FileSystem.CacheDirectory, name);

                        //get path of PDF
                        var attachmentPath = SaveStreamService.Instance.SavePath(pdfStream, path);

                        //attach document on mail
                        message.Attachments.Add(new EmailAttachment(attachmentPath));
                        // Opens the platform mail composer with the draft; true means the draft
                        // was offered, not that the mail was sent.
                        await Email.ComposeAsync(message);
                        return canSendMail = await Task.FromResult(true);
                    }
                    catch (FeatureNotSupportedException)//Email is not supported
                    {
                        // Platforms without email support throw this, and the method reports false
                        // instead of failing.
                        return canSendMail = await Task.FromResult(false);
                    }
                    catch (Exception ex)
                    {
                        // Any other failure, such as writing the attachment file, also yields
                        // false.
                        return canSendMail = await Task.FromResult(false);
                    }
                }
            }

            //get filename from sensor type and serial number
            string SelectFilename()
            {
                // Checks run in order and the first match wins, so a sensor matching several
                // checks gets the earliest name.
                if (SensorsChecker.IsRDetect())
                {
                    //get correct mail path
                    if (RDetectModel.Instance.Variant == 0)
                    {
                        return $"Fiche_informations_Rdetect_{GlobalSession.Instance.Sensor.SerialNumber}_export_{DateTime.Now:yyyyMMdd_HHmmss}";
                    }
                    return $"Fiche_informations_Rdetect_ARU_{GlobalSession.Instance.Sensor.SerialNumber}_export_{DateTime.Now:yyyyMMdd_HHmmss}";
                }

                if (SensorsChecker.IsRLight())
                {
                    return $"Fiche_informations_Rlight_{GlobalSession.Instance.Sensor.SerialNumber}_export_{DateTime.Now:yyyyMMdd_HHmmss}";
                }

                if (SensorsChecker.IsRUsb())
                {
                    return $"Fiche_informations_Rusb_{GlobalSession.Instance.Sensor.SerialNumber}_export_{DateTime.Now:yyyyMMdd_HHmmss}";
                }

                if (SensorsChecker.IsVallatraOp())
                {
                    return $"Fiche_informations_VallatraOp_{GlobalSession.Instance.Sensor.SerialNumber}_export_{DateTime.Now:yyyyMMdd_HHmmss}";
                }

                if (SensorsChecker.IsVallatraBoxOld())
                {
                    // The Box and Stick checks read the serial from GlobalOldSensor rather than
                    // Sensor.
                    return $"Fiche_informations_VallatraBox_{GlobalSession.Instance.GlobalOldSensor.SerialNumber}_export_{DateTime.Now:yyyyMMdd_HHmmss}";
                }
                if (SensorsChecker.IsVallatraStick())
                {
                    return $"Fiche_informations_VallatraStick_{GlobalSession.Instance.GlobalOldSensor.SerialNumber}_export_{DateTime.Now:yyyyMMdd_HHmmss}";
                }
                // With no match, the subject is empty and the attachment is named just ".pdf".
                return "";
            }

        }
        #region Singleton
        /// <summary>
        /// Shared instance used for the instance methods; ExportPdf is static and does not need it.
        /// </summary>
        public static CompleteInformationsReport Instance { get; } = new CompleteInformationsReport();
        #endregion
    }
}
