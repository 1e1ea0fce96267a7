/*
 * Integer energy value per isotope, held as the enum's underlying value so that a cast yields the
 * number.
 */
namespace SolveTia.Datas;

public enum ENERGY_VALUE_OF_ISOTOPES
{
    Cs137 = 662,
    Co60 = 1333,
}
