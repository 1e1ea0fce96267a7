using SolveTia.ViewModels.CalibrationViewModels;

namespace SolveTia.Tests;

public class CalibrationDosimetryEntriesTests
{
    // The duration entry (DosimetrySfNumericIntegerTextBox, Maximum="99999") clamps what is typed and hands it to the view model.
    [Theory]
    [InlineData("30", 30)]
    [InlineData("200000", 99999)]
    public async Task Duration_typed_in_the_calibration_view_reaches_the_view_model_within_its_maximum(string typed, double expected)
    {
        using var s = SensorSession.Connect("op", "VallatraOp");
        AppFixture.Run("tap Calibration");
        AppFixture.Run("type DosimetrySfNumericIntegerTextBox " + typed);
        Assert.Equal(expected, await MainThread.InvokeOnMainThreadAsync(() => (double)DosimetryViewModel.Instance.MeasureDuration));
    }
}
