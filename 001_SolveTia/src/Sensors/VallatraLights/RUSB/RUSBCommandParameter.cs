using SolveTia.Sensors.VallatraLights.RUSB;
using static System.Net.Mime.MediaTypeNames;

namespace SolveTia.Sensors.VallatraLights.RUSB
{
}
