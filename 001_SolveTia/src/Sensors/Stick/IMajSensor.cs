/*
 * Two asynchronous sensor steps, PreparationMaj and Maj, each returning a bool result.
 */
namespace SolveTia.Sensors.Stick;

public interface IMajSensor
{
    Task<bool> PreparationMaj();
    Task<bool> Maj();
}
