/*
 * Turns an opcode plus typed arguments into an outgoing byte frame. The compiler picks an overload
 * from the argument types, and each overload then checks the opcode itself. A mismatched opcode
 * returns an empty array rather than throwing, so a zero-length result means there is nothing to
 * send. The same opcode can therefore produce different layouts depending on which overload a
 * caller reaches.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SolveTia.Datas.Networks;
using SolveTia.VallatraWeb.VallatraWebOld;
using SolveTia.VallatraWeb.VallatraWebResponses;
using SolveTia.Sensors.VallatraOp;

namespace SolveTia.Sensors.Trames.TrameSerializers;

public abstract class TrameSerializer
{
    /// <summary>
    /// Sérializer des array de bytes pour les trames spécial (OK) 
    /// </summary>
    public static byte[] SelectTrameSerializer(byte opcode, [Optional] int[] tabint, [Optional] string[] tabstring)
    {
        // With [Optional], callers may omit tabint and tabstring, which then arrive as null. Only
        // the 0xF2, 0x90, 0xB0 and 0xB4 cases read them.
        switch (opcode)
        {
            // These nine opcodes carry no arguments and all go unchanged to
            // GetTrameSerializerWithOnlyOpCode.
            case 0xF0:
                return TrameOpCodeSerializer.GetTrameSerializerWithOnlyOpCode(opcode);

            case 0xD2:
                return TrameOpCodeSerializer.GetTrameSerializerWithOnlyOpCode(opcode);

            case 0xDE:
                return TrameOpCodeSerializer.GetTrameSerializerWithOnlyOpCode(opcode);
                
            case 0xF6:
                return TrameOpCodeSerializer.GetTrameSerializerWithOnlyOpCode(opcode);

            case 0xF4:
                return TrameOpCodeSerializer.GetTrameSerializerWithOnlyOpCode(opcode);
                
            case 0xFE:
                return TrameOpCodeSerializer.GetTrameSerializerWithOnlyOpCode(opcode);
                
            case 0xF8:
                return TrameOpCodeSerializer.GetTrameSerializerWithOnlyOpCode(opcode);

            case 0xA4:
                return TrameOpCodeSerializer.GetTrameSerializerWithOnlyOpCode(opcode);

            case 0xFA:
                return TrameOpCodeSerializer.GetTrameSerializerWithOnlyOpCode(opcode);

            case 0xF2:
                // tabint must hold at least three values here.
                return TrameSerialNumberSerializer.SerializeSerialNumberTrame(tabint);
            case 0x90:
                // This 0x90 variant takes integers. The float and double overloads below also
                // build 0x90 frames, but through TrameSeuilsSerializer with other layouts.
                return TrameDetectionLimitSerializer.SerializeDetectionLimitTrame(tabint);
            
            case 0xB0:
                // Only tabstring[0] is sent. The opcode is passed through so one serializer builds
                // both 0xB0 and 0xB4.
                return TrameSsidSerializer.SerializeSsidTrame(0xB0,tabstring);
            case 0xB4:
                return TrameSsidSerializer.SerializeSsidTrame(0xB4,tabstring);


            // Unlisted opcodes give an empty frame.
            default:
                return new byte[]{};
          
        }
    }
    /// <summary>
    /// Sélectionner les bons sérializers pour les trames wifi networks
    /// </summary>
    public static byte[] SelectTrameSerializer(byte opcode, int numberofwifis, List<WifiNetwork> list)
    {
        // Only 0xB2 is accepted, and both the count and the list go to the Wi-Fi network
        // serializer.
        if (opcode == 0xB2)
        {
            return TrameWifiNetworkSerializer.SerializeWifiNetworkTrame(0xB2, numberofwifis, list);
        }
        
        return new byte[]{};
       
    }
    /// <summary>
    /// Sélectionner les bons sérializers pour les trames riumweb mode restitution
    /// </summary>
    public static byte[] SelectTrameSerializer(byte opcode, RESTITUTION_DATAS_MODE restitutionmode)
    {
        // Only 0xC4 is accepted for a restitution mode.
        if (opcode == 0xC4)
        {
           return  TrameRestitutionDatasModeSerializer.SerializeRestitutionDatasModeTrame(restitutionmode);
        }
        
        return new byte[]{};
    }
    /// <summary>
    /// Sélectionner les bons sérializers pour les trames du date de mise en conformité
    /// </summary>
    public static byte[] SelectTrameSerializer(byte opcode, int timestamp)
    {
        // 0xC2 appears twice: here with a timestamp for the product date, and below with a
        // VallatraOpLicence. The argument type, not the opcode, decides which one runs.
        switch (opcode)
        {
            case 0xCC:
                return TrameConformityDateSerializer.SerializeConformityDateTrame(timestamp);
            case 0xC2:
                return TrameProductDateSerializer.SerializeProductDateTrame(timestamp);
        }
        
        return new byte[]{};
        
    }
  
    public static byte[] SelectTrameSerializer(byte opcode, float[] asservissmentTable)
    {
        // Only 0x92 serializes the float table, and other opcodes give an empty array.
        if (opcode == 0x92)
            return TrameAsservissmentTableSerializer.SerializeAsservissmentTableTrame(asservissmentTable);

        return new byte[] { };
    }
    
    /// <summary>
    /// Sérializer les trames domaine
    /// </summary>
    public static byte[] SelectTrameSerializer(byte opcode, string url)
    {
        // Only 0xE2 sends the url as a domain frame.
        if (opcode == 0xE2)
            return TrameDomainSerializer.SerializeDomainTrame(url);
        
        return new byte[]{};
    }

  
    /// <summary>
    /// Sérializer les trames riumweb timestamp mode restitution period 
    /// </summary>
    public static byte[] SelectTrameVallatraWebPeriodRestitutionsSerializer(byte opcode, ushort timestamp)
    {
        // Takes a ushort period, and only 0xCA is accepted.
        if (opcode == 0xCA)
        {
           return TrameRestitutionDatasModeSerializer.SerializeRestitutionDatasPeriodTrame(timestamp);
        }
        
        return new byte[] {  };
    }
    /// <summary>
    /// Sérializer les trames riumweb licence vallatra op
    /// </summary>
    public static byte[] SelectTrameSerializer(byte opcode, VallatraOpLicence vallatraOpLicence)
    {
        // 0xC2 here builds the VallatraOp licence frame, not the product-date frame.
        if (opcode == 0xC2)
        {
            return TrameLicenceVallatraOpSerializer.SerializeLicenceVallatraOpTrame(vallatraOpLicence);
        }
        return new byte[] { };
    }
    /// <summary>
    /// Sérializer les trames scpi riumweb licence
    /// </summary>
    public static byte[] SelectTrameLicenceSerializer(byte opcode, CreateLicenceResponseJson licenceResponse)
    {
        // Only 0xE0 turns a CreateLicenceResponseJson into a frame.
        if (opcode == 0xE0)
        {
            return TrameLicenceSerializer.SerializeLicenceTrame(licenceResponse);
        }
        return new byte[] { };
    }

    /// <summary>
    /// Sérializer la trame de la facteur de doserate  
    /// </summary>
    public static byte[] SelectTrameSerializer(byte opcode, float doserate_factor)
    {
        // 0xCE with one float sends only the doserate factor. The two-double overload below uses
        // the same opcode for the energy and doserate factors.
        if (opcode == 0xCE)
        {
           return TrameCalibrationSerializer.SerializeCalibrationTrame(doserate_factor);
        }
        
        return new byte[]{};
    }
    /// <summary>
    ///  Sérializer la trame de la facteur de doserate et le facteur energy 
    /// </summary>
    public static byte[] SelectTrameSerializer(byte opcode, double energy_factor, double doserate_factor)
    {
        if (opcode == 0xCE)
        {
            return TrameCalibrationSerializer.SerializeCalibrationTrame(energy_factor, doserate_factor);
        }
        
        return new byte[]{};
    }
    public static byte[] SelectTrameSerializer(byte opcode, double doserateLevel1, double doserateLevel2, double cumulateddoseLevel1, double cumulateddoseLevel2)
    {
        // Four double thresholds. The float overload below differs by its fourth argument, a uint
        // cumuldoseTime, so the argument types decide which 0x90 layout is sent.
        if (opcode == 0x90)
        {
            return TrameSeuilsSerializer.SerializeSeuilsTrame(doserateLevel1, doserateLevel2, cumulateddoseLevel1, cumulateddoseLevel2);
        }
        
        return new byte[]{};
    }
    
    public static byte[] SelectTrameSerializer(byte opcode, float doserateLevel1, float doserateLevel2, float cumuldose, uint cumuldoseTime)
    {
        if (opcode == 0x90)
        {
            return TrameSeuilsSerializer.SerializeSeuilsTrame(doserateLevel1, doserateLevel2,cumuldose,cumuldoseTime);
        }
        
        return new byte[]{};
    }
    /// <summary>
    /// Sélectionner les bons sérializers pour des trames
    /// </summary>
    public static byte[] SelectTrameSerializerWirelessCommunicationSettings(byte opcode, ushort channelwifi,
        ushort numberofconnecton, string ssid)
    {
        // Accepts 0xB0, 0xB4 and 0xB6. Note that 0xB0 and 0xB4 also go through the string-array
        // overload, which has a different layout.
        if (opcode == 0xB4 ||
            opcode == 0xB0 ||
            opcode == 0xB6)
        {

            return TrameWirelessCommunicationSettingsSerializer.SerializeWirelessCommunicationSettingsTrame(opcode, channelwifi,
                numberofconnecton, ssid);
        }
        // Same empty frame as new byte[]{} in the other overloads.
        return  [];   
    }
}
