/*
 * Builds a compliance report for the connected sensor and hands it to a popup as both an Excel
 * file and a PDF. CreateConformityReport drives the work. It loads the app settings into
 * _appSettings and opens the embedded Excel template chosen by GetTemplate, which depends on the
 * UI language and the detected sensor family. It then calls CompleteSheet, saves the workbook to
 * an xlsx stream and renders the same workbook to PDF. CompleteSheet calls one setter per report
 * section, and each setter writes text and green or red fills at cell addresses fixed for that
 * family's template. The family checks are separate ifs, so when more than one is true, the later
 * writes to the same cell win.
 */
using Microsoft.Maui.Layouts;
using SolveTia.Appli;
using SolveTia.Datas.MeasuresDatas;
using SolveTia.Extensions;
using SolveTia.Sensors.VallatraBox;
using SolveTia.Sensors.VallatraCRN;
using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Sensors.VallatraLights.RLight;
using SolveTia.Sensors.VallatraLights.RSocket;
using SolveTia.Sensors.VallatraLights.RUSB;
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.RadNextGen;
using SolveTia.Utils.Converters;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConformityViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityRadNextGenViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityRadNextGenViewModels.ConformityRadNextGenPopupsViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraBoxViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraBoxViewModels.ConformityVallatraBoxPopUpViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels.ConformityVallatraCrnPopUpViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.ConformityVallatraOpPopUpViewModels;
using System.Globalization;
using System.IO;
using System.Reflection;
using Syncfusion.XlsIO;
using Syncfusion.XlsIORenderer;
using SolveTia.Resources.Strings;
using Syncfusion.Pdf;
using Syncfusion.Drawing;
using SolveTia.ViewModels.CalibrationViewModels;

namespace SolveTia.ExportReports
{
    /// <summary>
    /// Besides the two colours, the only state this class keeps is _appSettings, which each
    /// CreateConformityReport call overwrites before the sheet is filled.
    /// </summary>
    internal class ComplianceReport
    {
        public static ComplianceReport Instance { get; } = new ComplianceReport();   //  This is a singleton class.
        
        /// <summary>
        /// These are the fill colours for pass and fail cells. Every yes/no cell and every
        /// conclusion cell gets _green when compliant or checked, and _red in every other case.
        /// </summary>
        private readonly Syncfusion.Drawing.Color _green = Syncfusion.Drawing.Color.FromArgb(1, 0, 214, 166);
        private readonly Syncfusion.Drawing.Color _red = Syncfusion.Drawing.Color.FromArgb(1, 249, 0, 1);

        /// <summary>
        /// This is a settings snapshot taken at the start of CreateConformityReport. The company,
        /// logo, footer and signature setters read it, so CompleteSheet must only run after it has
        /// been assigned.
        /// </summary>
        private AppSettings _appSettings;

        /// <summary>
        /// The order of steps matters: load settings, open the template, fill the first sheet, save
        /// the xlsx, render the PDF, then open the popup. Everything reads the workbook object
        /// after CompleteSheet has filled it.
        /// </summary>
        public async Task CreateConformityReport()
        {
            _appSettings = AppSettings.Select();

            // The stream is the embedded template whose name GetTemplate builds from the current
            // culture and the detected sensor family.
            Stream templateStream = GetTemplate();

            ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            IWorkbook workbook = application.Workbooks.Open(templateStream);

            // The template stream is released as soon as the workbook has been opened. Every later
            // step works only on the in-memory workbook.
            templateStream.Dispose();

            // All report cells live on the first worksheet of each template, and only that sheet
            // is filled.
            IWorksheet sheet = workbook.Worksheets[0];
            CompleteSheet(sheet);

            // The filled workbook is saved as xlsx before the PDF is rendered. The position is
            // reset to 0 so the popup can read the file from its start.
            MemoryStream stream = new MemoryStream();
            workbook.SaveAs(stream);
            stream.Position = 0;

            XlsIORenderer renderer = new XlsIORenderer();
            // The PDF is rendered from the same workbook instance, so it shows exactly the cells
            // and pictures that were saved to the xlsx stream.
            PdfDocument pdfDocument = renderer.ConvertToPDF(workbook);
            MemoryStream stream2 = new MemoryStream();
            pdfDocument.Save(stream2);

            stream2.Position = 0;
            // The PDF stream goes first and the xlsx stream second. Neither stream is disposed
            // here, so the popup receives them still open, with both positions at 0.
            ConformityReportPopupViewModel.Instance.OpenPopup(stream2, stream);
        }
        
        /// <summary>
        /// Builds an embedded-resource name from four parts: a namespace prefix, a language folder,
        /// a sensor file name with a language suffix, and ".xlsx". For example, culture fr-FR with
        /// RDetect variant 1 gives the TemplatesFr prefix followed by
        /// "rdetect_aru_conformity_fr.xlsx". Culture de-DE with only IsRSocket true gives the
        /// TemplatesEn prefix followed by "rsocket_conformity_en.xlsx".
        /// </summary>
        public Stream GetTemplate()
        {
            Assembly assembly = typeof(App).GetTypeInfo().Assembly;
            string templatePath = "";

            // The two-letter code is kept only for French cultures. Every other culture is forced
            // to "en" below, so the suffix always matches the folder that was chosen.
            string language = CultureInfo.CurrentCulture.ToString().Substring(0, 2);

            if (CultureInfo.CurrentCulture.ToString().StartsWith("fr"))
            {
                templatePath = "SolveTia.ExportReports.ComplianceReportTemplates.TemplatesFr.";
            }
            else
            {
                templatePath = "SolveTia.ExportReports.ComplianceReportTemplates.TemplatesEn.";
                language = "en";
            }


            // The RDetect check and the RLight/RUsb check form one if/else chain. The checks after
            // it are separate ifs, and each one that holds appends its own file name to the path.
            if (SensorsChecker.IsRDetect())
            {
                // Variants 0, 1 and 2 select the three RDetect template layouts. Any other variant
                // appends no file name.
                if (RDetectModel.Instance.Variant == 0)
                {
                    templatePath += "rdetect_conformity_" + language + ".xlsx";
                }
                else if (RDetectModel.Instance.Variant == 1)
                {
                    templatePath += "rdetect_aru_conformity_" + language + ".xlsx";
                }
                else if (RDetectModel.Instance.Variant == 2)
                {
                    templatePath += "rdetect_aru_conformity_prise_deported_" + language + ".xlsx";
                }
            }
            else if (SensorsChecker.IsRLight() || SensorsChecker.IsRUsb())
            {
                // RLight and RUsb share a single template. SetSensorType later writes their
                // different labels into it.
                templatePath += "rlight_rusb_conformity_" + language + ".xlsx";
            }

            if (SensorsChecker.IsRSocket())
            {
                templatePath += "rsocket_conformity_" + language + ".xlsx";
            }

            if (SensorsChecker.IsVallatraOp())
            {
                templatePath += "riumop_conformity_" + language + ".xlsx";
            }

            if (SensorsChecker.IsVallatraBox())
            {
                templatePath += "riumbox_conformity_" + language + ".xlsx";
            }
            
            if (SensorsChecker.IsVallatraCrn())
            {
                templatePath += "riumcrn_conformity_" + language + ".xlsx";
            }
            
            if (SensorsChecker.IsRadNextGen())
            {
                templatePath += "radnextgen_conformity_" + language + ".xlsx";
            }

            // GetManifestResourceStream returns null when no embedded resource has exactly this
            // name. The built string must match the project's resource names character for
            // character.
            return assembly.GetManifestResourceStream(templatePath);
        }

        /// <summary>
        /// Every setter writes to fixed addresses in whichever template was loaded. If a template's
        /// layout changes, the matching addresses in these setters must change with it. Most
        /// setters branch on SensorsChecker, so a family with no branch in a setter keeps the
        /// template's own text in those cells.
        /// </summary>
        private void CompleteSheet(IWorksheet sheet)
        {
            SetFenbetorAddress(sheet);
            SetPhoneAndAddress(sheet);
            SetLogoAndFooter(sheet);
            SetSignature(sheet);
            SetComplianceReportNumber(sheet);
            SetOperatorName(sheet);
            SetDate(sheet);
            SetReportType(sheet);
            SetSensorType(sheet);
            SetSerialNumberAndMacAddress(sheet);
            SetMeasures(sheet);
            SetControls(sheet);
            SetConclusion(sheet);
            SetComments(sheet);
            SetDosimetryReference(sheet);
        }

        /// <summary>
        /// Custom company details are used only when CompanyName is non-empty. Otherwise built-in
        /// default name and address text is written. When CompanyName is set, CompanyAddress is
        /// written as it is, even if it is empty.
        /// </summary>
        private void SetFenbetorAddress(IWorksheet sheet)
        {
            if (string.IsNullOrEmpty(_appSettings.CompanyName))
            {
                sheet["E8"].Text = "Melsarix technologies";
                sheet["E9"].Text = "1 Example Street, 00000 Example City";
            }
            else
            {
                sheet["E8"].Text = _appSettings.CompanyName;
                sheet["E9"].Text = _appSettings.CompanyAddress;
            }
        }

        /// <summary>
        /// This uses the same CompanyName switch as SetFenbetorAddress and SetLogoAndFooter, so the
        /// header name, contact lines and images always come from the same source. Each line is a
        /// localized AppRes label followed by a space and the value.
        /// </summary>
        private void SetPhoneAndAddress(IWorksheet sheet)
        {
            if (string.IsNullOrEmpty(_appSettings.CompanyName))
            {
                sheet["E10"].Text = AppRes.ConformityReport_Phone + " +33 (0)1 23 45 67 89";
                sheet["E11"].Text = AppRes.ConformityReport_Mail + " support@company.example";
            }
            else
            {
                sheet["E10"].Text = AppRes.ConformityReport_Phone + " " + _appSettings.CompanyPhone;
                sheet["E11"].Text = AppRes.ConformityReport_Mail + " " + _appSettings.CompanyMail;
            }
        }
        
        /// <summary>
        /// The branding images follow the CompanyName switch too. When CompanyName is set,
        /// CompanyLogoPath and CompanyFooterPath must both name readable files, because
        /// File.ReadAllBytes throws for a missing or unreadable path.
        /// </summary>
        private void SetLogoAndFooter(IWorksheet sheet)
        {
            Stream logoStream;
            Stream footerStream;

            if (string.IsNullOrEmpty(_appSettings.CompanyName))
            {
                // The default images are embedded resources in the executing assembly and are
                // looked up by their full resource names.
                Assembly assembly = Assembly.GetExecutingAssembly();

                logoStream = assembly.GetManifestResourceStream("SolveTia.Resources.Images.Images_report.melsarix_logo.png");
                footerStream = assembly.GetManifestResourceStream("SolveTia.Resources.Images.Images_report.melsarix_footer.png");
            }
            else
            {
                // Each file is read completely into a MemoryStream, so the picture data does not
                // depend on the file after this point.
                logoStream = new MemoryStream(File.ReadAllBytes(_appSettings.CompanyLogoPath));
                footerStream = new MemoryStream(File.ReadAllBytes(_appSettings.CompanyFooterPath));
            }

            // AddPicture takes the top row, the left column and the image stream. The footer
            // always sits at row 41, column 1; only its size changes from one template to another.
            IPictureShape footerPicture = sheet.Pictures.AddPicture(41, 1, footerStream);
            // The IsVallatraBox/IsRadNextGen templates and the IsVallatraOp template put the logo
            // at row 2, column 7 and use a 920 by 93 footer. Every other template puts the logo at
            // row 1, column 6 and uses a 770 by 77 footer.
            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraBox() || SolveTia.Utils.Helpers.SensorsChecker.IsRadNextGen())
            {
                IPictureShape logoPicture = sheet.Pictures.AddPicture(2, 7, logoStream);
                
                // The width and height are set after insertion, so they override the image's
                // natural size whatever the source file's dimensions are.
                logoPicture.Width = 235;
                logoPicture.Height = 100;
                footerPicture.Width = 920;
                footerPicture.Height = 93;
            }else if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraOp())
            {
                IPictureShape logoPicture = sheet.Pictures.AddPicture(2, 7, logoStream);
                logoPicture.Width = 220;
                logoPicture.Height = 95;
                
                footerPicture.Width = 920;
                footerPicture.Height = 93;
            }
            else
            {
                IPictureShape logoPicture = sheet.Pictures.AddPicture(1, 6, logoStream);
                logoPicture.Width = 235;
                logoPicture.Height = 100;

                footerPicture.Width = 770;
                footerPicture.Height = 77;
            }
        }

        /// <summary>
        /// A signature picture is added only when SignaturePath is non-empty and the template
        /// belongs to IsVallatraBox or IsVallatraCrn. The other templates never get one.
        /// </summary>
        private void SetSignature(IWorksheet sheet)
        {
            if (!string.IsNullOrEmpty(_appSettings.SignaturePath))
            {
                if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraBox() || SolveTia.Utils.Helpers.SensorsChecker.IsVallatraCrn())
                {
                    Stream logoStream = new MemoryStream(File.ReadAllBytes(_appSettings.SignaturePath));
                    
                    // The signature is anchored at row 13, column 6 and then scaled to 130 by 45.
                    IPictureShape logoPicture = sheet.Pictures.AddPicture(13, 6, logoStream);;
                    logoPicture.Width = 130;
                    logoPicture.Height = 45;
                }
            }
        }
        
        /// <summary>
        /// A2 always receives the localized title. The numbered line in A9 is written only for the
        /// four families listed.
        /// </summary>
        private void SetComplianceReportNumber(IWorksheet sheet)
        {
            sheet["A2"].Text = AppRes.compliance_report;

            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraBox() ||
                SolveTia.Utils.Helpers.SensorsChecker.IsVallatraOp() || 
                SolveTia.Utils.Helpers.SensorsChecker.IsVallatraCrn() || 
                SolveTia.Utils.Helpers.SensorsChecker.IsRadNextGen())
            {
                // The number is the sensor serial, then the local date as yyyyMMdd and the time as
                // HHmmss, joined by dashes. For example, serial 1234 gives "n° 1234-", then eight
                // date digits, a dash and six time digits. Two reports for the same sensor in the
                // same second get the same number.
                sheet["A9"].Text = $"n° {GlobalSession.Instance.Sensor.SerialNumber}-{DateTime.Now:yyyyMMdd-HHmmss}";
            }
        }
        
        private void SetOperatorName(IWorksheet sheet)
        {
            // This reads the settings store again instead of using _appSettings, so it reflects
            // whatever the store holds at this moment.
            sheet["C13"].Text = AppSettings.Select().OperatorName;
        }
        
        private void SetDate(IWorksheet sheet)
        {
            // The month is written as a full name formatted with the current culture, so a French
            // UI gets French month names.
            sheet["C14"].Text = DateTime.Now.ToString("dd MMMM yyyy");
        }

        /// <summary>
        /// G13 receives the Initial or Annual label from the matching autotest view model. Annual
        /// is tested after Initial, so when both flags are true the annual text wins. When neither
        /// flag is true, the cell keeps the template's text. All four families use the
        /// AutotestConformityVallatraOpView resource strings.
        /// </summary>
        private void SetReportType(IWorksheet sheet)
        {
            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraOp())
            {
                if (AutotestConformityVallatraOpViewModel.Instance.TypeInitial)
                {
                    sheet["G13"].Text = AppRes.AutotestConformityVallatraOpView_Initial;
                }

                if (AutotestConformityVallatraOpViewModel.Instance.TypeAnnual)
                {
                    sheet["G13"].Text = AppRes.AutotestConformityVallatraOpView_Annual;
                }
            }

            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraBox())
            {
                if (AutotestConformityVallatraBoxViewModel.Instance.TypeInitial)
                {
                    sheet["G13"].Text = AppRes.AutotestConformityVallatraOpView_Initial;
                }

                if (AutotestConformityVallatraBoxViewModel.Instance.TypeAnnual)
                {
                    sheet["G13"].Text = AppRes.AutotestConformityVallatraOpView_Annual;
                }
            }
            
            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraCrn())
            {
                if (AutotestConformityVallatraCrnViewModel.Instance.TypeInitial)
                {
                    sheet["G13"].Text = AppRes.AutotestConformityVallatraOpView_Initial;
                }

                if (AutotestConformityVallatraCrnViewModel.Instance.TypeAnnual)
                {
                    sheet["G13"].Text = AppRes.AutotestConformityVallatraOpView_Annual;
                }
            }
            
            if (SolveTia.Utils.Helpers.SensorsChecker.IsRadNextGen())
            {
                if (AutotestConformityRadNextGenViewModel.Instance.TypeInitial)
                {
                    sheet["G13"].Text = AppRes.AutotestConformityVallatraOpView_Initial;
                }

                if (AutotestConformityRadNextGenViewModel.Instance.TypeAnnual)
                {
                    sheet["G13"].Text = AppRes.AutotestConformityVallatraOpView_Annual;
                }
            }
        }
        
        /// <summary>
        /// C16 receives a sensor-type label: fixed strings for most types and localized resources
        /// for two of them. The checks are independent ifs, so a later true check overwrites a
        /// label written earlier.
        /// </summary>
        private void SetSensorType(IWorksheet sheet)
        {
            if (SolveTia.Utils.Helpers.SensorsChecker.IsRDetect())
            {
                // These are the same three variant values that GetTemplate uses to choose the
                // RDetect template, so the label and the layout stay matched.
                if (RDetectModel.Instance.Variant == 0)
                {
                    sheet["C16"].Text = "Rdetect";
                }
                else if (RDetectModel.Instance.Variant == 1)
                {
                    sheet["C16"].Text = "Rdetect ARU";
                }
                else if (RDetectModel.Instance.Variant == 2)
                {
                    sheet["C16"].Text = "Rdetect ARU prise déportée";
                }
            }

            if (SolveTia.Utils.Helpers.SensorsChecker.IsRLight())
            {
                sheet["C16"].Text = "Rlight";
            }
            
            if (SolveTia.Utils.Helpers.SensorsChecker.IsRUsb())
            {
                sheet["C16"].Text = "Rusb";
            }

            if (SolveTia.Utils.Helpers.SensorsChecker.IsRSocket())
            {
                sheet["C16"].Text = "Rsocket";
            }

            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraOp())
            {
                sheet["C16"].Text = AppRes.riumop_personal_dosimeter;
            }
            
            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraBox())
            {
                sheet["C16"].Text = AppRes.riumbox_ambiant_dosimeter;
            }
            
            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraCrn())
            {
                sheet["C16"].Text = "VallatraCRN";
            }
            
            if (SolveTia.Utils.Helpers.SensorsChecker.IsRadNextGen())
            {
                // Variants 10, 20 and 30 map to three labels. Any other value leaves C16 as the
                // template has it.
                if (RadNextGenModel.Instance.Variant == 10)
                {
                    sheet["C16"].Text = "RadNextGen GP";
                }
                else if (RadNextGenModel.Instance.Variant == 20)
                {
                    sheet["C16"].Text = "RadNextGen Pro";
                }
                else if (RadNextGenModel.Instance.Variant == 30)
                {
                    sheet["C16"].Text = "RadNextGen APD";
                }
            }
        }
        
        /// <summary>
        /// The serial number in C17 is written for every sensor. E17 gets the MAC address from the
        /// model singleton of the detected family, and stays as it is when no family matches.
        /// </summary>
        private void SetSerialNumberAndMacAddress(IWorksheet sheet)
        {
            sheet["C17"].Text = GlobalSession.Instance.Sensor.SerialNumber;
            
            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraOp())
            {
                sheet["E17"].Text = VallatraOpModel.Instance.MacAddress;
            }

            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraBox())
            {
                sheet["E17"].Text = VallatraBoxModel.Instance.MacAddress;
            }
            
            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraCrn())
            {
                sheet["E17"].Text = VallatraCrnModel.Instance.MacAddress;
            }

            if (SolveTia.Utils.Helpers.SensorsChecker.IsRDetect())
            {
                sheet["E17"].Text = RDetectModel.Instance.MacAddress;
            }

            if (SolveTia.Utils.Helpers.SensorsChecker.IsRUsb())
            {
                sheet["E17"].Text = RUsbModel.Instance.MacAddress;
            }

            if (SolveTia.Utils.Helpers.SensorsChecker.IsRSocket())
            {
                sheet["E17"].Text = RSocketModel.Instance.MacAddress;
            }

            if (SolveTia.Utils.Helpers.SensorsChecker.IsRLight())
            {
                sheet["E17"].Text = RLightModel.Instance.MacAddress;
            }
            
            if(SolveTia.Utils.Helpers.SensorsChecker.IsRadNextGen())
            {
                sheet["E17"].Text = RadNextGenModel.Instance.MacAddress;
            }
        }

        /// <summary>
        /// Each family fills one table row per selected measure, starting at a fixed row.
        /// VallatraOp starts one row lower because its row 22 holds the spectral response.
        /// </summary>
        private void SetMeasures(IWorksheet sheet)
        {
            if (SolveTia.Utils.Helpers.SensorsChecker.IsRDetect())
            {
                // First throws InvalidOperationException when no measure is both selected and
                // compliant. The RDetect row takes its values from the VallatraLights view model's
                // list.
                Measure measure = AutotestConformityVallatraLightsViewModel.Instance.MeasuresList.Where(a => a.Selected && a.CurrentState == MEASURE_STATE.COMPLIANT).First();

                // The values are joined to their unit suffix through the default string conversion
                // of each property's type.
                sheet["D22"].Text = measure.TheoricalCountRate + " cps";
                sheet["E22"].Text = measure.AverageCountRate + " cps";
                sheet["F22"].Text = measure.Error + " %";
            }

            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraBox())
            {
                // Rows follow the order of MeasuresList, and unselected measures are skipped
                // without leaving gaps. For example, three selected measures fill rows 22, 23 and
                // 24.
                List<Measure> selectedMeasures = AutotestConformityVallatraBoxViewModel.Instance.MeasuresList.Where(a => a.Selected).ToList();

                for (int i = 0; i < selectedMeasures.Count; i++)
                {
                    sheet[$"B{22 + i}"].Text = selectedMeasures[i].Source;
                    sheet[$"D{22 + i}"].Text = selectedMeasures[i].TheoricalDoseRate + " μSv/h*";
                    sheet[$"E{22 + i}"].Text = selectedMeasures[i].AverageDoseRateTxt;
                    sheet[$"F{22 + i}"].Text = selectedMeasures[i].ToleranceDoseRate;
                    // PercentErrorConverter formats the error as text, and a new converter is
                    // created for each row.
                    sheet[$"G{22 + i}"].Text = new PercentErrorConverter().Convert(selectedMeasures[i].Error);
                    // The compliance column shows a localized yes or no and colours the cell from
                    // the same CurrentState test. Any state other than COMPLIANT counts as no and
                    // gets red.
                    sheet[$"H{22 + i}"].Text = selectedMeasures[i].CurrentState == MEASURE_STATE.COMPLIANT ? AppRes.yes : AppRes.no;
                    sheet[$"H{22 + i}"].CellStyle.Color = selectedMeasures[i].CurrentState == MEASURE_STATE.COMPLIANT ? _green : _red;
                }
            }

            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraOp())
            {
                // This is the same row layout as the VallatraBox loop, shifted one row down. For
                // example, two selected measures fill rows 23 and 24.
                List<Measure> selectedMeasures = AutotestConformityVallatraOpViewModel.Instance.MeasuresList.Where(a => a.Selected).ToList();

                for (int i = 0; i < selectedMeasures.Count; i++)
                {
                    sheet[$"B{23 + i}"].Text = selectedMeasures[i].Source;
                    sheet[$"D{23 + i}"].Text = selectedMeasures[i].TheoricalDoseRate + " μSv/h*";
                    sheet[$"E{23 + i}"].Text = selectedMeasures[i].AverageDoseRateTxt;
                    sheet[$"F{23 + i}"].Text = selectedMeasures[i].ToleranceDoseRate;
                    sheet[$"G{23 + i}"].Text = new PercentErrorConverter().Convert(selectedMeasures[i].Error);
                    sheet[$"H{23 + i}"].Text = selectedMeasures[i].CurrentState == MEASURE_STATE.COMPLIANT ? AppRes.yes : AppRes.no;
                    sheet[$"H{23 + i}"].CellStyle.Color = selectedMeasures[i].CurrentState == MEASURE_STATE.COMPLIANT ? _green : _red;
                }

                // This runs after the measure loop and writes only row 22, so the measure rows
                // from 23 onward are left untouched.
                SetSpectralResponse(sheet);
            }

            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraCrn())
            {
                // This family reports count rates in cps from the Count properties, rather than
                // dose rates.
                List<Measure> selectedMeasures = AutotestConformityVallatraCrnViewModel.Instance.MeasuresList.Where(a => a.Selected).ToList();

                for (int i = 0; i < selectedMeasures.Count; i++)
                {
                    sheet[$"B{22 + i}"].Text = selectedMeasures[i].Source;
                    sheet[$"D{22 + i}"].Text = selectedMeasures[i].TheoricalCountRate + " cps";
                    sheet[$"E{22 + i}"].Text = selectedMeasures[i].AverageCountRateTxt;
                    sheet[$"F{22 + i}"].Text = selectedMeasures[i].ToleranceCountRate;
                    sheet[$"G{22 + i}"].Text = new PercentErrorConverter().Convert(selectedMeasures[i].Error);
                    sheet[$"H{22 + i}"].Text = selectedMeasures[i].CurrentState == MEASURE_STATE.COMPLIANT ? AppRes.yes : AppRes.no;
                    sheet[$"H{22 + i}"].CellStyle.Color = selectedMeasures[i].CurrentState == MEASURE_STATE.COMPLIANT ? _green : _red;
                }
            }
            
            if (SolveTia.Utils.Helpers.SensorsChecker.IsRadNextGen())
            {
                // The row layout is identical to the VallatraBox table, starting at row 22.
                List<Measure> selectedMeasures = AutotestConformityRadNextGenViewModel.Instance.MeasuresList.Where(a => a.Selected).ToList();

                for (int i = 0; i < selectedMeasures.Count; i++)
                {
                    sheet[$"B{22 + i}"].Text = selectedMeasures[i].Source;
                    sheet[$"D{22 + i}"].Text = selectedMeasures[i].TheoricalDoseRate + " μSv/h*";
                    sheet[$"E{22 + i}"].Text = selectedMeasures[i].AverageDoseRateTxt;
                    sheet[$"F{22 + i}"].Text = selectedMeasures[i].ToleranceDoseRate;
                    sheet[$"G{22 + i}"].Text = new PercentErrorConverter().Convert(selectedMeasures[i].Error);
                    sheet[$"H{22 + i}"].Text = selectedMeasures[i].CurrentState == MEASURE_STATE.COMPLIANT ? AppRes.yes : AppRes.no;
                    sheet[$"H{22 + i}"].CellStyle.Color = selectedMeasures[i].CurrentState == MEASURE_STATE.COMPLIANT ? _green : _red;
                }
            }
        }

        /// <summary>
        /// Fills row 22 of the VallatraOp template with the spectrometry result. The source name is
        /// appended to whatever text B22 already holds from the template.
        /// </summary>
        public void SetSpectralResponse(IWorksheet sheet)
        {
            // A source name is added only when the theoretical energy is exactly 662 or 1333. Any
            // other value leaves B22 unchanged.
            if (SpectrometryViewModel.Instance.TheoricalValueEnergy == 662)
            {
                sheet["B22"].Text = sheet["B22"].Text + AppRes.source_Cs_137;
            }
            else if (SpectrometryViewModel.Instance.TheoricalValueEnergy == 1333)
            {
                sheet["B22"].Text = sheet["B22"].Text + " Co60";
            }

            // Like the dose-rate cells, the theoretical value carries an asterisk that points to
            // the reference line written by SetDosimetryReference.
            sheet["D22"].Text = SpectrometryViewModel.Instance.TheoricalValueEnergy.FormatToString() + " keV*";
            sheet["E22"].Text = SpectrometryViewModel.Instance.EnergyValue.FormatToString() + " keV";
            // The tolerance is 20 % of the theoretical energy, computed with the multiplication
            // first. For example, 662 gives 20 * 662 = 13240, which is then divided by 100. The
            // result sits between a localized prefix and " keV)".
            sheet["F22"].Text = AppRes.percent_error_twenty + (20 * SpectrometryViewModel.Instance.TheoricalValueEnergy / 100) + " keV)";
            sheet["G22"].Text = new PercentErrorConverter().Convert(SpectrometryViewModel.Instance.Error);
            // The state comes from the VallatraOp autotest view model, not from
            // SpectrometryViewModel. Any state other than COMPLIANT shows no in red.
            sheet["H22"].Text = AutotestConformityVallatraOpViewModel.Instance.SpectrometryMeasureCurrentState == MEASURE_STATE.COMPLIANT ? AppRes.yes : AppRes.no;

            sheet["H22"].CellStyle.Color = AutotestConformityVallatraOpViewModel.Instance.SpectrometryMeasureCurrentState == MEASURE_STATE.COMPLIANT ? _green : _red;

        }

        /// <summary>
        /// The comment cell depends on the template: A32 for the lights family and RadNextGen, A34
        /// for VallatraOp and VallatraCrn, and A31 for VallatraBox.
        /// </summary>
        private void SetComments(IWorksheet sheet)
        {
            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraLights())
            {
                sheet["A32"].Text = AutotestConformityVallatraLightsViewModel.Instance.Comments;
            }
            
            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraOp())
            {
                sheet["A34"].Text = AutotestConformityVallatraOpViewModel.Instance.Comments;
            }

            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraBox())
            {
                sheet["A31"].Text = AutotestConformityVallatraBoxViewModel.Instance.Comments;
            }
            
            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraCrn())
            {
                sheet["A34"].Text = AutotestConformityVallatraCrnViewModel.Instance.Comments;
            }

            if (SolveTia.Utils.Helpers.SensorsChecker.IsRadNextGen())
            {
                sheet["A32"].Text = AutotestConformityRadNextGenViewModel.Instance.Comments;
            }
        }

        /// <summary>
        /// The reference is read from the record returned by DosimetryInformations.SelectFirst. The
        /// leading asterisk marks it as the note for the asterisked theoretical values in the
        /// measure table. Only three families get this line.
        /// </summary>
        private void SetDosimetryReference(IWorksheet sheet)
        {
            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraBox())
            {
                sheet["A35"].Text = "*" + AppRes.dosimetry_reference + ": " + DosimetryInformations.SelectFirst().DosimetryReference;
            }
            
            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraOp())
            {
                sheet["A38"].Text = "*" + AppRes.dosimetry_reference + ": " + DosimetryInformations.SelectFirst().DosimetryReference;
            }
            
            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraCrn())
            {
                sheet["A38"].Text = "*" + AppRes.dosimetry_reference + ": " + DosimetryInformations.SelectFirst().DosimetryReference;
            }
        }
        
        /// <summary>
        /// Dispatches to one checklist writer per family. The RDetect and lights templates get no
        /// control rows.
        /// </summary>
        private void SetControls(IWorksheet sheet)
        {
            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraOp())
            {
                SetVallatraOpControls(sheet);
            }

            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraBox())
            {
                SetVallatraBoxControls(sheet);
            }
            
            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraCrn())
            {
                SetVallatraCrnControls(sheet);
            }
            
            if (SolveTia.Utils.Helpers.SensorsChecker.IsRadNextGen())
            {
                SetRadNextGenControls(sheet);
            }
        }
        
        /// <summary>
        /// Each checklist item becomes a yes/no cell in column H, green when its IsChecked flag is
        /// true and red otherwise. Only the IsChecked flags are read here, while the IsCheckedNot
        /// flags feed SetVallatraOpConclusion. An item with neither flag set therefore shows a red
        /// no here but does not change the conclusion.
        /// </summary>
        private void SetVallatraOpControls(IWorksheet sheet)
        {
            CheckListConformityVallatraOpPopUpViewModel checkListConformityVallatraOpPopUpViewModel = CheckListConformityVallatraOpPopUpViewModel.Instance;

            #region general status of electronic components

            sheet["H25"].Text = checkListConformityVallatraOpPopUpViewModel.IsCheckedSoundAlert ? AppRes.yes : AppRes.no;
            sheet["H25"].CellStyle.Color = checkListConformityVallatraOpPopUpViewModel.IsCheckedSoundAlert ? _green : _red;

            sheet["H26"].Text = checkListConformityVallatraOpPopUpViewModel.IsCheckedLightAlert ? AppRes.yes : AppRes.no;
            sheet["H26"].CellStyle.Color = checkListConformityVallatraOpPopUpViewModel.IsCheckedLightAlert ? _green : _red;

            sheet["H27"].Text = checkListConformityVallatraOpPopUpViewModel.IsCheckedLightBatteryIndication ? AppRes.yes : AppRes.no;
            sheet["H27"].CellStyle.Color = checkListConformityVallatraOpPopUpViewModel.IsCheckedLightBatteryIndication ? _green : _red;

            sheet["H28"].Text = checkListConformityVallatraOpPopUpViewModel.IsCheckedBattery ? AppRes.yes : AppRes.no;
            sheet["H28"].CellStyle.Color = checkListConformityVallatraOpPopUpViewModel.IsCheckedBattery ? _green : _red;
            
            sheet["H29"].Text = checkListConformityVallatraOpPopUpViewModel.IsCheckedLcdDisplay ? AppRes.yes : AppRes.no;
            sheet["H29"].CellStyle.Color = checkListConformityVallatraOpPopUpViewModel.IsCheckedLcdDisplay ? _green : _red;
            
            sheet["H30"].Text = checkListConformityVallatraOpPopUpViewModel.IsCheckedNfc ? AppRes.yes : AppRes.no;
            sheet["H30"].CellStyle.Color = checkListConformityVallatraOpPopUpViewModel.IsCheckedNfc ? _green : _red;

            #endregion
        }

        /// <summary>
        /// This is the same yes/no pattern as the VallatraOp checklist, with four items on rows H24
        /// to H27 of this template.
        /// </summary>
        private void SetVallatraBoxControls(IWorksheet sheet)
        {
            CheckListConformityVallatraBoxPopUpViewModel checkListConformityVallatraBoxPopUpViewModel = CheckListConformityVallatraBoxPopUpViewModel.Instance;

            #region general status of electronic components

            sheet["H24"].Text = checkListConformityVallatraBoxPopUpViewModel.IsCheckedStateofBox ? AppRes.yes : AppRes.no;
            sheet["H24"].CellStyle.Color = checkListConformityVallatraBoxPopUpViewModel.IsCheckedStateofBox ? _green : _red;
            
            sheet["H25"].Text = checkListConformityVallatraBoxPopUpViewModel.IsCheckedSound ? AppRes.yes : AppRes.no;
            sheet["H25"].CellStyle.Color = checkListConformityVallatraBoxPopUpViewModel.IsCheckedSound ? _green : _red;
            
            sheet["H26"].Text = checkListConformityVallatraBoxPopUpViewModel.IsCheckedLed ? AppRes.yes : AppRes.no;
            sheet["H26"].CellStyle.Color = checkListConformityVallatraBoxPopUpViewModel.IsCheckedLed ? _green : _red;
            
            sheet["H27"].Text = checkListConformityVallatraBoxPopUpViewModel.IsCheckedElectricAlimentation ? AppRes.yes : AppRes.no;
            sheet["H27"].CellStyle.Color = checkListConformityVallatraBoxPopUpViewModel.IsCheckedElectricAlimentation ? _green : _red;
            
            #endregion
        }

        
        /// <summary>
        /// This is the VallatraBox checklist on the same rows, plus three more items on H28 to H30.
        /// </summary>
        private void SetVallatraCrnControls(IWorksheet sheet)
        {
            CheckListConformityVallatraCrnPopUpViewModel checkListConformityVallatraCrnPopUpViewModel = CheckListConformityVallatraCrnPopUpViewModel.Instance;

            #region general status of electronic components
            
            sheet["H24"].Text = checkListConformityVallatraCrnPopUpViewModel.IsCheckedStateofBox ? AppRes.yes : AppRes.no;
            sheet["H24"].CellStyle.Color = checkListConformityVallatraCrnPopUpViewModel.IsCheckedStateofBox ? _green : _red;
            
            sheet["H25"].Text = checkListConformityVallatraCrnPopUpViewModel.IsCheckedSound ? AppRes.yes : AppRes.no;
            sheet["H25"].CellStyle.Color = checkListConformityVallatraCrnPopUpViewModel.IsCheckedSound ? _green : _red;
            
            sheet["H26"].Text = checkListConformityVallatraCrnPopUpViewModel.IsCheckedLed ? AppRes.yes : AppRes.no;
            sheet["H26"].CellStyle.Color = checkListConformityVallatraCrnPopUpViewModel.IsCheckedLed ? _green : _red;
            
            sheet["H27"].Text = checkListConformityVallatraCrnPopUpViewModel.IsCheckedElectricAlimentation ? AppRes.yes : AppRes.no;
            sheet["H27"].CellStyle.Color = checkListConformityVallatraCrnPopUpViewModel.IsCheckedElectricAlimentation ? _green : _red;
            
            sheet["H28"].Text = checkListConformityVallatraCrnPopUpViewModel.IsCheckedPresence ? AppRes.yes : AppRes.no;
            sheet["H28"].CellStyle.Color = checkListConformityVallatraCrnPopUpViewModel.IsCheckedPresence ? _green : _red;
            
            sheet["H29"].Text = checkListConformityVallatraCrnPopUpViewModel.IsCheckedAcknowledgmentButton ? AppRes.yes : AppRes.no;
            sheet["H29"].CellStyle.Color = checkListConformityVallatraCrnPopUpViewModel.IsCheckedAcknowledgmentButton ? _green : _red;
            
            sheet["H30"].Text = checkListConformityVallatraCrnPopUpViewModel.IsCheckedWifisStatut ? AppRes.yes : AppRes.no;
            sheet["H30"].CellStyle.Color = checkListConformityVallatraCrnPopUpViewModel.IsCheckedWifisStatut ? _green : _red;
            
            #endregion
        }
        
        /// <summary>
        /// This uses the same pattern with five items on rows H24 to H28. Its conclusion reads the
        /// matching IsCheckedNot flags.
        /// </summary>
        private void SetRadNextGenControls(IWorksheet sheet)
        {
            CheckListConformityRadNextGenPopupViewModel checkListConformityRadNextGenPopupViewModel = CheckListConformityRadNextGenPopupViewModel.Instance;

            #region general status of electronic components
            
            sheet["H24"].Text = checkListConformityRadNextGenPopupViewModel.IsCheckedStateOfBox ? AppRes.yes : AppRes.no;
            sheet["H24"].CellStyle.Color = checkListConformityRadNextGenPopupViewModel.IsCheckedStateOfBox ? _green : _red;
            
            sheet["H25"].Text = checkListConformityRadNextGenPopupViewModel.IsCheckedButton ? AppRes.yes : AppRes.no;
            sheet["H25"].CellStyle.Color = checkListConformityRadNextGenPopupViewModel.IsCheckedButton ? _green : _red;
            
            sheet["H26"].Text = checkListConformityRadNextGenPopupViewModel.IsCheckedLed ? AppRes.yes : AppRes.no;
            sheet["H26"].CellStyle.Color = checkListConformityRadNextGenPopupViewModel.IsCheckedLed ? _green : _red;
            
            sheet["H27"].Text = checkListConformityRadNextGenPopupViewModel.IsCheckedChargingIndicator ? AppRes.yes : AppRes.no;
            sheet["H27"].CellStyle.Color = checkListConformityRadNextGenPopupViewModel.IsCheckedChargingIndicator ? _green : _red;
            
            sheet["H28"].Text = checkListConformityRadNextGenPopupViewModel.IsCheckedBluetooth ? AppRes.yes : AppRes.no;
            sheet["H28"].CellStyle.Color = checkListConformityRadNextGenPopupViewModel.IsCheckedBluetooth ? _green : _red;
            
            #endregion
        }

        /// <summary>
        /// A conclusion is written only for these four families. For the others, the template's
        /// conclusion cell is left as it is.
        /// </summary>
        public void SetConclusion(IWorksheet sheet)
        {
            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraOp())
            {
                SetVallatraOpConclusion(sheet);
            }

            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraBox())
            {
                SetVallatraBoxConclusion(sheet);
            }
            
            if (SolveTia.Utils.Helpers.SensorsChecker.IsVallatraCrn())
            {
                SetVallatraCrnConclusion(sheet);
            }
            
            if (SolveTia.Utils.Helpers.SensorsChecker.IsRadNextGen())
            {
                SetRadNextGenConclusion(sheet);
            }
        }
        
        /// <summary>
        /// The material is not compliant when any negative checklist flag is set, any selected
        /// measure is not COMPLIANT, or the spectrometry state equals NOT_COMPLIANT. Unselected
        /// measures are ignored. A spectrometry state other than COMPLIANT or NOT_COMPLIANT does
        /// not make the result not compliant here.
        /// </summary>
        private void SetVallatraOpConclusion(IWorksheet sheet)
        {
            CheckListConformityVallatraOpPopUpViewModel checkListConformityVallatraOpPopUpViewModel = CheckListConformityVallatraOpPopUpViewModel.Instance;

            if (checkListConformityVallatraOpPopUpViewModel.IsCheckedNotLightAlert ||
                checkListConformityVallatraOpPopUpViewModel.IsCheckedNotSoundAlert ||
                checkListConformityVallatraOpPopUpViewModel.IsCheckedNotLightBatteryIndication ||
                checkListConformityVallatraOpPopUpViewModel.IsCheckedNotNfc ||
                checkListConformityVallatraOpPopUpViewModel.IsCheckedNotLcdDisplay ||
                checkListConformityVallatraOpPopUpViewModel.IsCheckedNotBattery ||
                AutotestConformityVallatraOpViewModel.Instance.MeasuresList.Any(a => a.Selected && a.CurrentState != MEASURE_STATE.COMPLIANT) ||
                AutotestConformityVallatraOpViewModel.Instance.SpectrometryMeasureCurrentState == MEASURE_STATE.NOT_COMPLIANT)
            {
                sheet["A31"].Text = AppRes.ComplianceReport_NotCompliantMaterial;
                sheet["A31"].CellStyle.Color = _red;
            }
            else
            {
                sheet["A31"].Text = AppRes.ComplianceReport_CompliantMaterial;
                sheet["A31"].CellStyle.Color = _green;
            }
        }

        /// <summary>
        /// This applies the same rule with four negative checklist flags and the selected measures,
        /// and writes the result to A28.
        /// </summary>
        private void SetVallatraBoxConclusion(IWorksheet sheet)
        {
            CheckListConformityVallatraBoxPopUpViewModel checkListConformityVallatraBoxPopUpViewModel = CheckListConformityVallatraBoxPopUpViewModel.Instance;

            if (checkListConformityVallatraBoxPopUpViewModel.IsCheckedNotLed ||
                checkListConformityVallatraBoxPopUpViewModel.IsCheckedNotSound ||
                checkListConformityVallatraBoxPopUpViewModel.IsCheckedNotStateofBox ||
                checkListConformityVallatraBoxPopUpViewModel.IsCheckedNotElectricAlimentation ||
                AutotestConformityVallatraBoxViewModel.Instance.MeasuresList.Any(a => a.Selected && a.CurrentState != MEASURE_STATE.COMPLIANT))
            {
                sheet["A28"].Text = AppRes.ComplianceReport_NotCompliantMaterial;
                sheet["A28"].CellStyle.Color = _red;
            }
            else
            {
                sheet["A28"].Text = AppRes.ComplianceReport_CompliantMaterial;
                sheet["A28"].CellStyle.Color = _green;
            }
        }

        
        /// <summary>
        /// This applies the same rule with seven negative checklist flags, one for each item in
        /// SetVallatraCrnControls, and writes to A31.
        /// </summary>
        private void SetVallatraCrnConclusion(IWorksheet sheet)
        {
            CheckListConformityVallatraCrnPopUpViewModel checkListConformityVallatraCrnPopUpViewModel = CheckListConformityVallatraCrnPopUpViewModel.Instance;

            if (checkListConformityVallatraCrnPopUpViewModel.IsCheckedNotLed ||
                checkListConformityVallatraCrnPopUpViewModel.IsCheckedNotSound ||
                checkListConformityVallatraCrnPopUpViewModel.IsCheckedNotStateofBox ||
                checkListConformityVallatraCrnPopUpViewModel.IsCheckedNotElectricAlimentation ||
                checkListConformityVallatraCrnPopUpViewModel.IsCheckedNotPresence ||
                checkListConformityVallatraCrnPopUpViewModel.IsCheckedNotAcknowledgmentButton ||
                checkListConformityVallatraCrnPopUpViewModel.IsCheckedNotWifisStatut ||
                AutotestConformityVallatraCrnViewModel.Instance.MeasuresList.Any(a => a.Selected && a.CurrentState != MEASURE_STATE.COMPLIANT))
            {
                sheet["A31"].Text = AppRes.ComplianceReport_NotCompliantMaterial;
                sheet["A31"].CellStyle.Color = _red;
            }
            else
            {
                sheet["A31"].Text = AppRes.ComplianceReport_CompliantMaterial;
                sheet["A31"].CellStyle.Color = _green;
            }
        }
        
        /// <summary>
        /// This applies the same rule with five negative checklist flags and the selected measures,
        /// and writes to A29.
        /// </summary>
        private void SetRadNextGenConclusion(IWorksheet sheet)
        {
            CheckListConformityRadNextGenPopupViewModel checkListConformityRadNextGenPopupViewModel = CheckListConformityRadNextGenPopupViewModel.Instance;

            if (checkListConformityRadNextGenPopupViewModel.IsCheckedNotLed ||
                checkListConformityRadNextGenPopupViewModel.IsCheckedNotButton ||
                checkListConformityRadNextGenPopupViewModel.IsCheckedNotBluetooth ||
                checkListConformityRadNextGenPopupViewModel.IsCheckedNotStateOfBox ||
                checkListConformityRadNextGenPopupViewModel.IsCheckedNotChargingIndicator ||
                AutotestConformityRadNextGenViewModel.Instance.MeasuresList.Any(a => a.Selected && a.CurrentState != MEASURE_STATE.COMPLIANT))
            {
                sheet["A29"].Text = AppRes.ComplianceReport_NotCompliantMaterial;
                sheet["A29"].CellStyle.Color = _red;
            }
            else
            {
                sheet["A29"].Text = AppRes.ComplianceReport_CompliantMaterial;
                sheet["A29"].CellStyle.Color = _green;
            }
        }
    }
}
