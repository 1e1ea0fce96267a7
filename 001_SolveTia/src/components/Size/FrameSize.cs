/*
 * Width and height for four frame sizes that share the 2480:1200 ratio. MediumX2 is half of Big,
 * MediumX1 is three eighths, and Small is one quarter.
 */
namespace SolveTia.Components.Size;

public static class FrameSize
{
    public const double GetBigWidth = 2480.0;
    public const double GetBigHeight = 1200.0;

    public const double GetMediumX2Width = 1240.0;
    public const double GetMediumX2Height = 600.0;

    public const double GetMediumX1Width = 930.0;
    public const double GetMediumX1Height = 450.0;

    public const double GetSmallWidth = 620.0;
    public const double GetSmallHeight = 300.0;
}
