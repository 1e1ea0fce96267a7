/*
 * Routes an incoming buffer to a frame parser by its first byte. Log, identification, status, data
 * and asservissment-table frames have dedicated parsers. Command replies come in even/odd opcode
 * pairs that all go to TrameResponse, which reads OK or error from the parity. Licence replies go
 * to TrameLicence. An unknown first byte yields null, so callers must handle a null Trame.
 */
using SolveTia.Sensors.VallatraCRN;
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.Trames.TrameDeserializers;
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Sensors.Trames.TrameTypes;

namespace SolveTia.Sensors.Trames.TramesDeserializers;

public class TrameDeserializer
{
    /// <summary>
    /// The constructor ignores its argument, and all the work happens in the static
    /// SelectTrameDeserializer.
    /// </summary>
    protected TrameDeserializer(byte[] trame)
    {
    }

    internal static Trame SelectTrameDeserializer(byte[] tab)
    {
        // tab must be non-empty, or indexing throws before any case is chosen.
        switch (tab[0])
        {
            //log
            case 0x1B:
            // Several distinct first bytes all mark a log frame, and each is parsed the same way.
            case 0x45:
            case 0x49:
            case 0x57:
                return TrameLogDeserializer.SelectTrameLogDeserializer(tab);
            //identification
            case 0xF0:
                // 0xF0 is also a plain command opcode when sending, but its reply carries a device
                // code and gets its own parser.
                return TrameIdentificationDeserializer.SelectTrameIdentificationDeserializerDevice(tab);

            //statut 
            case 0xD0:
                return TrameStatutDeserializer.SelectTrameStatutDeserializerDevice(tab);

            //datas 
            case 0xD2:
                return TrameDatasDeserializer.SelectTrameDatasDeserializerDevice(tab);

            //asservissment
            case 0xA4:
                return TrameAsservissmentTableDeserializer.SelectTrameAsservissmentTableDeserializer(tab);

            //serialnumber VallatraOp
            case 0xF2:
            // Each pair is the even OK code and the odd error code of one command. For example,
            // 0xF2 and 0xF3 answer the serial-number frame 0xF2.
            case 0xF3:

            case 0xB0:
            case 0xB1:

            case 0xB4:
            case 0xB5:

            case 0xB6:
            case 0xB7:

            case 0xF6:
            case 0xF7:

            //trame wifi networks
            case 0xB2:
            case 0xB3:

            //productdate ok trame
            case 0xC2:
            case 0xC3:

            //calibration ok trame
            case 0xCE:
            case 0xCF:

            //ok trame pour les seuils
            case 0x90:
            case 0x91:

            case 0xF4:
            case 0xF5:

            //restitutionmode datas ok trame
            case 0xC4:
            case 0xC5:

            //conformitydate ok trame
            case 0xCC:
            case 0xCD:

            case 0xC6:
            case 0xC7:

            case 0xF8:
            case 0xF9:

            //asservissment table ok trame
            case 0x92:
            case 0x93:

            //domaine ok trame
            case 0xE2:
            case 0xE3:

            //restitution datas period ok trame
            case 0xCA:
            case 0xCB:

            case 0xC8:
            case 0xC9:

            case 0xFA:
            case 0xFB:
                // Every pair listed above falls through to here. To support a new command reply,
                // add both its even and odd codes.
                return TrameResponseDeserializer.SelectTrameResponseDeserializer(tab);

            //licence
            case 0xE0:
            // TrameLicence does not check parity, so a 33-byte 0xE1 buffer is also read as a key.
            case 0xE1:
                return TrameLicenceResponseDeserializer.SelectTrameLicenceDeserializerDevice(tab);


            default:
                // Unknown first bytes are not parsed.
                return null;
        }
    }
}
