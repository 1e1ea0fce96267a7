/*
 * Builds the calibration trame under header byte 0xCE in two forms: one with a single float
 * factor, the other with two double factors, energy first.
 */
using SolveTia.Sensors.Trames.TrameTypes;
using SolveTia.Utils.Converters.TypesConverters;

namespace SolveTia.Sensors.Trames.TrameSerializers
{
    public static class TrameCalibrationSerializer
    {
        public static byte[] SerializeCalibrationTrame(float doserateFactor)
        {
            byte[] tram = new byte[1] { 0xCE };
            return BytesConverters.ConcatBytesArray(tram, FloatConverts.FloatToByteArray(doserateFactor));
        }


        /// <summary>
        /// Both doubles go through DoubleConverters, so the payload is twice the length of one
        /// converted double.
        /// </summary>
        public static byte[] SerializeCalibrationTrame(double energyFactor, double doserateFactor)
        {  
            byte[] tram = new byte[1] { 0xCE };
            tram = BytesConverters.ConcatBytesArray(tram, DoubleConverters.DoubleToByteArray(energyFactor));
            return BytesConverters.ConcatBytesArray(tram, DoubleConverters.DoubleToByteArray(doserateFactor));
        }


       
    }
}
