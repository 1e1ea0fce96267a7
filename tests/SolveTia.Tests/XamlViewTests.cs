/*
 * Builds the CRN calibration count-rate list view from its XAML on the main thread, bound to an
 * ObservableCollection of measures. Checks that the view's texts follow the collection: the header
 * appears while it is empty, and each field of a measure appears once one is added.
 */
using System.Collections.ObjectModel;
using SolveTia.Components.ListViews;
using SolveTia.Datas.MeasuresDatas;

namespace SolveTia.Tests;

public class XamlViewTests
{
    [Fact]
    public async Task Count_rate_list_view_built_from_its_xaml_follows_its_measures()
    {
        AppFixture.Run("show");
        await MainThread.InvokeOnMainThreadAsync(() =>
        {
            var measures = new ObservableCollection<Measure>();
            var view = new CountRateVallatraCrnListViewCalibration { ItemSource = measures };
            Assert.Contains("Liste des mesures", Tree.Texts(view));

            measures.Add(new Measure("10:00:00", 60, 1500, 1) { AverageCountRateTxt = "1.52 kcps", Error = 1 });
            var texts = Tree.Texts(view);

            Assert.Contains("10:00:00", texts);
            // The shown rate is "1,50 kcps", not the "1.52 kcps" set in AverageCountRateTxt. The
            // view formats the rate itself, with a comma decimal.
            Assert.Contains("1,50 kcps", texts);
            Assert.Contains("1 %", texts);
            Assert.Contains("60 s", texts);
        });
    }
}
