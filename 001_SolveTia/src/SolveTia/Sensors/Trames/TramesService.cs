using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SolveTia.Datas;
using SolveTia.Datas.Networks;
using SolveTia.VallatraWeb.VallatraWebOld;
using SolveTia.VallatraWeb.VallatraWebResponses;
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Sensors.Trames.TramesDeserializers;
using SolveTia.Sensors.Trames.TrameSerializers;
using SolveTia.Sensors.Trames.TrameTypes;
using SolveTia.Utils.Converters.TypesConverters;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels;
using SolveTia.ViewModels.CalibrationViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityRadNextGenViewModels.ConformityRadNextGenPopupsViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraBoxViewModels.ConformityVallatraBoxPopUpViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels.ConformityVallatraCrnPopUpViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.ConformityVallatraOpPopUpViewModels;
using SolveTia.ViewModels.ConformityViewModels;
using SolveTia.ViewModels.DiagnosticSensorViewModels;
using System;
using System.Runtime.InteropServices;

namespace SolveTia.Sensors.Trames
{
    /// <summary>
    /// Dispatches incoming frames and builds outgoing ones. Every Serialize method stores the built
    /// length in GlobalSession.Instance.LastTrameSizeSend before returning the bytes.
    /// </summary>
    public class TramesService
    {

        /// <summary>
        /// Shared instance created on first use. The class keeps the implicit public constructor,
        /// so other instances can still be created.
        /// </summary>
        public static TramesService Instance { get; } = new TramesService();

        /// <summary>
        /// Désérialise une trame en une trame objet        
        /// </summary>
        /// <param name="tab">Tableau de bytes</param>
        /// <returns>Taille de la trame lue</returns>
        public async Task<int> DeserializeTrame(byte[] tab)
        {  
            // An empty buffer ends the chain of recursive calls and adds nothing to the byte
            // count.
            if (tab.Length == 0)
            {
                return await Task.FromResult(0);
            }

            // Null means the leading bytes matched no known frame. This is reported as -1, so
            // callers can tell it apart from 0 bytes read.
            Trame trame = TrameDeserializer.SelectTrameDeserializer(tab);

            if (trame == null)
            {
                return await Task.FromResult(-1);
            }

            // This return is required: a zero-size frame would skip no bytes, and the recursive
            // call below would then parse the same buffer forever.
            if (trame.Size == 0)
            {
                return await Task.FromResult(0);
            }

            // Running total of bytes consumed; the sizes of later frames are added at the end.
            int tramesize = trame.Size;

            int trameSuivanteSize;

            if (trame.Type == TRAME_TYPE.IDENTIFICATION_TRAME)
            {
                TrameIdentification tin = (TrameIdentification)trame;

                // The session sensor is replaced before any UI work is queued, so the queued page
                // change runs with the new sensor.
                GlobalSession.Instance.Sensor = tin.GetSensor();

                // Première identification : la page de chargement laisse place aux paramètres du capteur
                if (MainPage.GetInstance().MainFlexLayout.Content is Views.ConnectionViews.LoadingView)
                {
                    // BeginInvokeOnMainThread only queues this work. Parsing continues without
                    // waiting for the navigation or UpdateDatas.
                    Device.BeginInvokeOnMainThread(async () => { MainPage.GetInstance().GoParameterPage(null, null); await ConformityMainViewModel.Instance.UpdateDatas(); });
                }

            }

            else if (trame.Type == TRAME_TYPE.STATUT_TRAME)
            {

                TrameStatut ts = (TrameStatut)trame;

                ts.SetStatut();

            }

            else if (trame.Type == TRAME_TYPE.DATAS_TRAME)
            {

                TrameDatas td = (TrameDatas)trame;

                td.SetDatas();

            }

            else if (trame.Type == TRAME_TYPE.ASSERVISSMENT_TABLE_GET_OK_TRAME)
            {

                // A get-OK frame only raises this flag; nothing from the frame's content is read
                // here.
                AsservissementPopupViewModel.Instance.IsGetTableAsservissement = true;

            }

            else if (trame.Type == TRAME_TYPE.SERIAL_NUMBER_RESPONSE_OK_TRAME ||
                trame.Type == TRAME_TYPE.SERIAL_NUMBER_RESPONSE_NOTOK_TRAME ||
                trame.Type == TRAME_TYPE.SSID_RESPONSE_OK_TRAME ||
                trame.Type == TRAME_TYPE.SSID_RESPONSE_NOTOK_TRAME ||
                trame.Type == TRAME_TYPE.SSID_RLIGHT_RESPONSE_OK_TRAME ||
                trame.Type == TRAME_TYPE.SSID_RLIGHT_RESPONSE_NOTOK_TRAME ||
                trame.Type == TRAME_TYPE.SSID_RUSB_RESPONSE_OK_TRAME ||
                trame.Type == TRAME_TYPE.SSID_RUSB_RESPONSE_NOTOK_TRAME ||
                trame.Type == TRAME_TYPE.RESET_PRODUCT_OK_TRAME ||
                trame.Type == TRAME_TYPE.RESET_PRODUCT_NOTOK_TRAME ||
                trame.Type == TRAME_TYPE.WIFIS_OK_TRAME ||
                trame.Type == TRAME_TYPE.WIFIS_NOTOK_TRAME ||
                trame.Type == TRAME_TYPE.APPAIR_RIUMWEB_OK_TRAME ||
                trame.Type == TRAME_TYPE.APPAIR_RIUMWEB_NOTOK_TRAME ||
                trame.Type == TRAME_TYPE.CALIBRATION_OK_TRAME ||
                trame.Type == TRAME_TYPE.CALIBRATION_NOTOK_TRAME ||
                trame.Type == TRAME_TYPE.DETECTION_LIMIT_RESPONSE_OK_TRAME ||
                trame.Type == TRAME_TYPE.DETECTION_LIMIT_RESPONSE_NOTOK_TRAME ||
                trame.Type == TRAME_TYPE.REBOOT_PRODUCT_OK_TRAME ||
                trame.Type == TRAME_TYPE.REBOOT_PRODUCT_NOTOK_TRAME ||
                trame.Type == TRAME_TYPE.RESTITUTION_DATAS_MODE_OK_TRAME ||
                trame.Type == TRAME_TYPE.RESTITUTION_DATAS_MODE_NOT_OK_TRAME ||
                trame.Type == TRAME_TYPE.CONFORMITY_DATE_OK_TRAME ||
                trame.Type == TRAME_TYPE.CONFORMITY_DATE_NOT_OK_TRAME ||
                trame.Type == TRAME_TYPE.ASSERVISSMENT_TABLE_SET_OK_TRAME ||
                trame.Type == TRAME_TYPE.ASSERVISSMENT_TABLE_SET_NOT_OK_TRAME ||
                trame.Type == TRAME_TYPE.STATUT_STOP_TRAME ||
                trame.Type == TRAME_TYPE.SEND_RIUMWEB_DOMAINE_OK_TRAME ||
                trame.Type == TRAME_TYPE.SEND_RIUMWEB_DOMAINE_NOTOK_TRAME ||
                trame.Type == TRAME_TYPE.PERIOD_RESTITUTIONS_RIUMWEB_OK_TRAME ||
                trame.Type == TRAME_TYPE.PERIOD_RESTITUTIONS_RIUMWEB_NOTOK_TRAME ||
                trame.Type == TRAME_TYPE.OPTIONNAL_NTP_OK_TRAME ||
                trame.Type == TRAME_TYPE.OPTIONNAL_NTP_NOTOK_TRAME ||
                trame.Type == TRAME_TYPE.TEST_PRODUCT_OK_TRAME ||
                trame.Type == TRAME_TYPE.TEST_PRODUCT_NOTOK_TRAME ||
                trame.Type == TRAME_TYPE.LANGAGE_OK_TRAME ||
                trame.Type == TRAME_TYPE.LANGAGE_NOT_OK_TRAME)
            {

                // Every acknowledgment type in this list is handled alike: it overwrites the
                // current sensor's previous LastTrameResponse.
                TrameResponse tr = (TrameResponse)trame;

                if(tr.Size > 0)
                {
                    GlobalSession.Instance.Sensor.LastTrameResponse = tr;
                }
            }

            else if(trame.Type == TRAME_TYPE.AUTOTEST_OK_TRAME ||
                trame.Type == TRAME_TYPE.AUTOTEST_NOT_OK_TRAME)
            {

                // Only the first sensor family that matches is notified. If none matches, the
                // autotest result is dropped without notice.
                if (trame.Type == TRAME_TYPE.AUTOTEST_OK_TRAME)
                {
                    if (SensorsChecker.IsVallatraOp())
                    {

                        await CheckListConformityVallatraOpPopUpViewModel.Instance.SuccessTests();
                    }

                    else if (SensorsChecker.IsVallatraLights())
                    {
                        await AutotestConformityVallatraLightsViewModel.Instance.SuccessTests();
                    }

                    else if (SensorsChecker.IsVallatraBox())
                    {
                        await CheckListConformityVallatraBoxPopUpViewModel.Instance.SuccessTests();
                    }

                    else if (SensorsChecker.IsVallatraCrn())
                    {
                        await CheckListConformityVallatraCrnPopUpViewModel.Instance.SuccessTests();
                    }

                    else if (SensorsChecker.IsRadNextGen())
                    {
                        await CheckListConformityRadNextGenPopupViewModel.Instance.SuccessTests();
                    }
                }

                else if (trame.Type == TRAME_TYPE.AUTOTEST_NOT_OK_TRAME)
                {
                    if (SensorsChecker.IsVallatraOp())
                    {

                        await CheckListConformityVallatraOpPopUpViewModel.Instance.FailedTests();
                    }

                    else if (SensorsChecker.IsVallatraLights())
                    {
                        await AutotestConformityVallatraLightsViewModel.Instance.FailedTests();
                    }

                    else if (SensorsChecker.IsVallatraBox())
                    {
                        await CheckListConformityVallatraBoxPopUpViewModel.Instance.FailedTests();
                    }

                    else if (SensorsChecker.IsVallatraCrn())
                    {
                        await CheckListConformityVallatraCrnPopUpViewModel.Instance.FailedTests();
                    }

                    else if (SensorsChecker.IsRadNextGen())
                    {
                        await CheckListConformityRadNextGenPopupViewModel.Instance.FailedTests();
                    }
                }

            }

            else if (trame.Type == TRAME_TYPE.LOG_TRAME ||
                trame.Type == TRAME_TYPE.LOG_TRAME_E ||
                trame.Type == TRAME_TYPE.LOG_TRAME_I ||
                trame.Type == TRAME_TYPE.LOG_TRAME_W)
            {

                // Exceptions are swallowed so that a bad log frame does not stop the frames after
                // it from being parsed.
                try
                {
                    TrameLog tl = (TrameLog)trame;
                    // Log frames that arrive before any identification frame are discarded.
                    if (GlobalSession.Instance.Sensor != null)
                    {
                        GlobalSession.Instance.Sensor.LogsList?.Add(tl.GetLog());
                        LogsViewModel.Instance.UpdateLogs();
                    }
                }
                catch (Exception)
                {
                }


            }

            else if (trame.Type == TRAME_TYPE.SEND_RIUMWEB_LICENCE_OK_TRAME ||
                trame.Type == TRAME_TYPE.SEND_RIUMWEB_LICENCE_NOTOK_TRAME)
            {
                TrameLicence tl = (TrameLicence)trame;

            }

            // Parses the rest of the buffer recursively, adding one level per frame. .Result
            // blocks until the nested call completes. Example: frames of 6 and 10 bytes return 16;
            // if the second is unrecognised (-1), the call returns 6.
            trameSuivanteSize = DeserializeTrame(tab.Skip(trame.Size).ToArray()).Result;

            // Only positive results are added, so an unknown or zero-size trailing frame leaves
            // its bytes out of the count.
            if (trameSuivanteSize > 0)
            {
                tramesize += trameSuivanteSize;
            }

            return await Task.FromResult(tramesize);
        }

        /// <summary>
        /// Sérialise une trame à partir d'un code opération et les données de la trame passés en paramètre
        /// </summary>
        /// <param name="opCode">Code opération</param>
        /// <param name="intinfos">Sous forme de tableau d'entier</param>
        /// <param name="stringinfos">Sous forme de tableau de chaie de caractères</param>
        /// <returns>Le tableau de byte correspondant à la trame</returns>
        public byte[] Serialize(byte trame_id, [Optional] int[] intinfos, [Optional] string[] stringinfos)
        {

            // intinfos and stringinfos arrive as null when the caller omits them.
            byte[] trameInByte = TrameSerializer.SelectTrameSerializer(trame_id, intinfos, stringinfos);

            // The size is recorded only after serialization succeeds, so a throwing serializer
            // leaves the previous value unchanged.
            GlobalSession.Instance.LastTrameSizeSend = trameInByte.Length;

            return trameInByte;
        }

        /// <summary>
        /// Sérialise une trame de wifis
        /// </summary>
        /// <param name="opcode">Opcode</param>
        /// <param name="numberofwifis">Le nombre de wifis</param>
        /// <param name="wifiNetworks">Le tableau du nom des wifis</param>
        /// <returns>Le tableau de byte correspondant à la trame</returns>
        public byte[] SerializeWifis(byte opcode, int numberofwifis, List<WifiNetwork> wifiNetworks)
        {
            byte[] trameInByte =  TrameSerializers.TrameSerializer.SelectTrameSerializer(opcode, numberofwifis, wifiNetworks);
            
            GlobalSession.Instance.LastTrameSizeSend = trameInByte.Length;

            return trameInByte;
        }

        /// <summary>
        /// Serialise une trame de licence VallatraOp
        /// </summary>
        /// <param name="opcode">Opcode</param>
        /// <param name="vallatraOpLicence">La licence VallatraOp</param>
        /// <returns>Le tableau de byte correspondant à la trame</returns>
        public byte[] SerializeVallatraOpLicence(byte opcode, VallatraOpLicence vallatraOpLicence)
        {
            byte[] trameInByte = TrameSerializers.TrameSerializer.SelectTrameSerializer(opcode, vallatraOpLicence);
            
            GlobalSession.Instance.LastTrameSizeSend = trameInByte.Length;

            return trameInByte;
        }

        /// <summary>
        /// Serialisation d'une trame Licence Mid-Range avec licenceId et clef publique
        /// </summary>
        /// <param name="opcode">Opcode</param>
        /// <param name="licenceResponse">La licence Mid-Range</param>
        /// <returns>Le tableau de byte correspondant à la trame</returns>
        public byte[] SerializeLicence(byte opcode, CreateLicenceResponseJson licenceResponse)
        {
            byte[] trameInByte = TrameSerializers.TrameSerializer.SelectTrameLicenceSerializer(opcode, licenceResponse);
            
            GlobalSession.Instance.LastTrameSizeSend = trameInByte.Length;

            return trameInByte;
        }

        /// <summary>
        /// Sérialisation d'une trame overAll correction factor
        /// </summary>
        /// <param name="opcode">Opcode</param>
/// <param name="energyFactor">Energy factor</param>
/// <param name="doserateFactor">Dose rate factor</param>
/// <returns>Le tableau de byte correspondant à la trame</returns>
        public byte[] SerializeEnergyAndDoserateFactor(byte opcode, double energyFactor, double doserateFactor)
        {
            // Both factors are doubles. Passing them in the wrong order compiles but changes the
            // bytes sent.
            byte[] trameInByte = TrameSerializers.TrameSerializer.SelectTrameSerializer(opcode, energyFactor,doserateFactor);
            
            GlobalSession.Instance.LastTrameSizeSend = trameInByte.Length;

            return trameInByte;
        }

        /// <summary>
        /// Sérialisation d'une trame Dose Rate Factor
        /// </summary>
        /// <param name="opcode">Opcode</param>
        /// <param name="doserateFactor">Dose rate factor</param>
        /// <returns>Le tableau de byte correspondant à la trame</returns>
        public byte[] SerializeDoseRateFactor(byte opcode, float doserateFactor)
        {
            byte[] trameInByte = TrameSerializers.TrameSerializer.SelectTrameSerializer(opcode, doserateFactor);
            
            GlobalSession.Instance.LastTrameSizeSend = trameInByte.Length;

            return trameInByte;
        }

        public byte[] Serialize(byte opcode, double doserateLevel1,
            double doserateLevel2, double cumulateddoseLevel1, double cumulateddoseLevel2)
        {
            // All four values are doubles, so their order sets the frame layout and the compiler
            // cannot catch a swap.
            byte[] trameInByte = TrameSerializers.TrameSerializer.SelectTrameSerializer(opcode, doserateLevel1,
                doserateLevel2, cumulateddoseLevel1, cumulateddoseLevel2);
            
            GlobalSession.Instance.LastTrameSizeSend = trameInByte.Length;

            return trameInByte;
        }

        public byte[] Serialize(byte opcode, float doserateLevel1,
           float doserateLevel2, float cumuldose, uint cumuldoseTime)
        {
            // Overload choice depends on argument types. An int cumuldoseTime selects the
            // all-double overload, because int converts implicitly to double but not to uint.
            byte[] trameInByte = TrameSerializers.TrameSerializer.SelectTrameSerializer(opcode, doserateLevel1,
                doserateLevel2, cumuldose, cumuldoseTime);
            
            GlobalSession.Instance.LastTrameSizeSend = trameInByte.Length;

            return trameInByte;
        }


        public byte[] Serialize(byte opcode, RESTITUTION_DATAS_MODE restitutionMode)
        {
            byte[] trameInByte = TrameSerializers.TrameSerializer.SelectTrameSerializer(opcode, restitutionMode);
            
            GlobalSession.Instance.LastTrameSizeSend = trameInByte.Length;

            return trameInByte;
        }

        /// <summary>
        /// Serialisation de la trame de période d'envoi des restitutions Riumweb.
        /// </summary>
        /// <param name="opcode">L'Opcode.</param>
        /// <param name="period">La période en secondes..</param>
        /// <returns>Un tableau de byte correspondant à la trame.</returns>
        public byte[] SerializeTrameVallatraWebPeriodRestitutions(byte opcode, ushort period)
        {
            // The period is in seconds and the ushort caps it at 65535.
            byte[] trameInByte = TrameSerializer.SelectTrameVallatraWebPeriodRestitutionsSerializer(opcode, period);
            
            GlobalSession.Instance.LastTrameSizeSend = trameInByte.Length;

            return trameInByte;
        }

        /// <summary>
        /// Serialisation de la trame de la date de la conformité
        /// </summary>
        /// <param name="opcode">L'opcode</param>
        /// <param name="timestamp">La date de la conformité</param>
        /// <returns>Le tableau de byte correspondant à la trame</returns>
        public byte[] SerializeConformityDate(byte opcode, int timestamp)
        {
            byte[] trameInByte = TrameSerializer.SelectTrameSerializer(opcode, timestamp);
            
            GlobalSession.Instance.LastTrameSizeSend = trameInByte.Length;

            return trameInByte;
        }


        public byte[] Serialize(byte opcode, float[] asservissmentTable)
        {
            byte[] trameInByte = TrameSerializer.SelectTrameSerializer(opcode, asservissmentTable);
            
            GlobalSession.Instance.LastTrameSizeSend = trameInByte.Length;

            return trameInByte;
        }


        /// <summary>
        /// Serialise la trame avec le nom de domaine 
        /// </summary>
        /// <param name="opCode">L'opcode</param>
        /// <param name="url">Le nom de domaine</param>
        /// <returns>Le tableau de byte correspondant à la trame</returns>
        public byte[] SerializeDomain(byte opCode, string url)
        {
            // The frame uses the opcode set inside TrameDomainSerializer. A null url throws
            // ArgumentNullException from Encoding.ASCII.GetBytes.
            byte[] trameInByte = TrameDomainSerializer.SerializeDomainTrame(url);
            
            GlobalSession.Instance.LastTrameSizeSend = trameInByte.Length;

            return trameInByte;
        }

        /// <summary>
        /// Serialisation de la trame optionnelle Ntp serveur pour Dosimètre
        /// </summary>
        /// <param name="ntp">Le NTP serveur</param>
        /// <returns>Le tableau de bytes</returns>
        public byte[] SerializeOptionnalNtp(string ntp)
        {
            // A null ntp throws ArgumentNullException from Encoding.ASCII.GetBytes.
            byte[] trameInByte =  TrameNtpSerializer.SerializeNtpTrame(ntp);
            
            GlobalSession.Instance.LastTrameSizeSend = trameInByte.Length;

            return trameInByte;
        }

        /// <summary>
        /// Serialisation de la trame de S2Noise factor pour le Dosimètre
        /// </summary>
        /// <param name="factor">Le facteur S2Noise</param>
        /// <returns>Tableau de bytes</returns>
        public byte[] SerializeNoiseBackgroundTrame(float factor)
        {
            // The frame embeds the current time, so two calls with the same factor produce
            // different bytes and possibly different lengths over time.
            byte[] trameInByte = TrameNoiseBackgroundSerializer.SerializeConformityDateTrame(factor);
            GlobalSession.Instance.LastTrameSizeSend = trameInByte.Length;
            return trameInByte;
        }

        /// <summary>
        /// Serialisation de la durée de détection de présence.
        /// </summary>
        /// <param name="duration">Durée de détection de présence.</param>
        /// <returns>Tableau de bytes</returns>
        public byte[] SerializeDurationPresenceDetection(uint duration)
        {
            // The result is always the opcode byte, the duration bytes, and the closing 0x11 byte.
            byte[] trameInByte = TrameDurationPresenceDetectionSerializer.SerializeDurationPresenceDetection(duration);
            GlobalSession.Instance.LastTrameSizeSend = trameInByte.Length;
            return trameInByte;
        }

        /// <summary>
        /// Serialisation de la Display Rate Factor overall pour le VallatraCrn
        /// </summary>
        /// <param name="factor">Display Rate Factor.</param>
        /// <returns>Tableau de bytes</returns>
        public byte[] SerializeCountRateFactorVallatraCrn(float factor)
        {
            // Reuses the float calibration frame, so this shares opcode 0xCE with the dose rate
            // factor frame.
            byte[] trameInByte = TrameCalibrationSerializer.SerializeCalibrationTrame(factor);
            GlobalSession.Instance.LastTrameSizeSend = trameInByte.Length;
            return trameInByte;
        }

        public byte[] SerializeWifiOption(bool enabled)
        {
            byte[] trameInByte = TrameWifiOptionSerializer.SerializeWifiOptionTrame(enabled);
            GlobalSession.Instance.LastTrameSizeSend = trameInByte.Length;
            return trameInByte;
        }


        /// <summary>
        /// Sérialise une trame de paramètres de communication sans fil
        /// </summary>
        /// <param name="opcode">Code opération</param>
        /// <param name="channelwifi">Le canal wifi</param>
        /// <param name="numberofconnecton">Le nombre de connexions</param>
        /// <param name="ssid">Le SSID</param>
        /// <returns>Le tableau de byte correspondant à la trame</returns>
        public byte[] SerializeWirelessCommunicationSettings(byte opcode, ushort channelwifi, ushort numberofconnecton, string ssid)
        {
            // Channel and connection count are ushort, so each is limited to 0–65535 before
            // serialization.
            byte[] trameInByte = TrameSerializer.SelectTrameSerializerWirelessCommunicationSettings(opcode, channelwifi, numberofconnecton, ssid);
            
            GlobalSession.Instance.LastTrameSizeSend = trameInByte.Length;

            return trameInByte;
        }

        /// <summary>
        /// Sérialise la trama Operator
        /// </summary>
        /// <param name="userId">userId</param>
        /// <param name="userName">userName</param>
        /// <returns>Le tableau de byte correspondant à la trame</returns>
        public byte[] SerializeOperator(uint userId, string userName)
        {
            // A null userName throws ArgumentNullException from Encoding.ASCII.GetBytes before the
            // size is recorded.
            byte[] trameInByte = TrameOperatorSerializer.SerializeOperatorTrame(userId, userName);
            
            GlobalSession.Instance.LastTrameSizeSend = trameInByte.Length;

            return trameInByte;
        }
    }
}
