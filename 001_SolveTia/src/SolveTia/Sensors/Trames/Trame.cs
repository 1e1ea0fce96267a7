/*
 * Base for frames. The type is fixed at construction, and only subclasses can set Size.
 */
using SolveTia.Sensors.Trames.TrameTypes;

namespace SolveTia.Sensors.Trames
{

    public abstract class Trame
    {
        public TRAME_TYPE Type { get; }
        public int Size { get; protected set; }
        public Trame(TRAME_TYPE type)
        {
            Type = type;
        }
    }
}
