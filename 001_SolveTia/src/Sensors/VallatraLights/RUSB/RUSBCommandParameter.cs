using SolveTia.resources.dialog;
using SolveTia.Resources.Dialog;
using SolveTia.Sensors.VallatraLights.RUSB;
using static System.Net.Mime.MediaTypeNames;

namespace SolveTia.Sensors.VallatraLights.RUSB
{
}
