using SolveTia.Utils.Converters.TypesConverters;

namespace SolveTia.Sensors.Trames.TrameSerializers
{
    /// <summary>
    /// For commands with no payload: the frame is the opcode byte alone.
    /// </summary>
    public class TrameOpCodeSerializer
    {
        /// <summary>
        /// Sérialisation d'une trame n'ayant que l'opcode en paramètre
        /// </summary>
        /// <param name="opcode">Opcode</param>
        /// <returns>Le tableau de byte correspondant à la trame</returns>
        public static byte[] GetTrameSerializerWithOnlyOpCode(byte opcode)
        {
            return new byte[1] { opcode };
        }
    }
}
