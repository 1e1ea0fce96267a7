/*
 * Three-valued verdict for a measure: compliant 0, not compliant 1, undefined 2.
 */
namespace SolveTia.Datas.MeasuresDatas;

public enum MEASURE_STATE
{
    COMPLIANT = 0,
    NOT_COMPLIANT = 1,
    UNDEFINED = 2
}
