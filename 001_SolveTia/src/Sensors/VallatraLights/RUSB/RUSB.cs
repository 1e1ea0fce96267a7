using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using SolveTia.Config;
using SolveTia.Dialog;
using SolveTia.Entities;
using SolveTia.ex;
using SolveTia.GatewayNS.Resources.Views.Filter;
using SolveTia.Resources;
using SolveTia.Resources.ApplicationData.Manager;
using SolveTia.Resources.Database.dao;
using SolveTia.Resources.Database.models;
using SolveTia.Resources.Dialog;
using SolveTia.Resources.Sensors.SensorsController;
using SolveTia.Resources.Views;
using SolveTia.Resources.Views.Files;
using SolveTia.Sensors.ParameterSensor;
using SolveTia.Sensors.VallatraLights.RLight;
using SolveTia.Sensors.Sensors.SensorsFTP;
using SolveTia.Sensors.Sensors.SensorsUSB;
using SolveTia.Sensors.Sensors.SensorsWifi;
using SolveTia.Sensors.Sensors.SensorsWifi.NetworkService;
using SolveTia.Sensors.SensorsData;
using static SolveTia.Gateway.Gateway;

namespace SolveTia.Sensors.VallatraLights.RUSB
{
    public enum TRAME_INFOS_RUSB_IDENTIFICATION
    {
        OPCODE_POSITION = 0,
        PROTOCOL_VERSION_POSITION = 1,
        PRODUCT_POSITION = 2,
        VARIANT_POSITION = 3,
        INCREMENT_POSITION = 4, INCREMENT_SIZE = 4,
        BRANCH_POSITION = 8,
        MAJOR_POSITION = 9,
        MINOR_POSITION = 10,
        INTERNAL_POSITION = 11,
        MACADDRESS_POSITION = 12, MACADDRESS_SIZE = 6,
        DETECTION_LIMIT_POSITION = 18,
        SSID_POSITION = 18,
    };
}
