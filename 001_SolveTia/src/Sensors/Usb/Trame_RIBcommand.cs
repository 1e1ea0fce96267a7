/*
 * Command codes for rack threshold settings and cancel-session answers.
 */
namespace SolveTia.Sensors.Usb;

public enum Trame_RIBcommand
{
    MEASURE_THRESHOLD_SETTINGS_RACK = 0x90,
    MEASURE_CANCEL_SESSION_ANSWER = 0xF0
}
