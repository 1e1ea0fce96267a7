/*
 * Lists the calibration count-rate measures in a Syncfusion list and keeps a tri-state select-all
 * checkbox in step with each measure's Selected flag. Rows come from the ItemSource bindable
 * property, while both handlers read and write the measures of the shared
 * CountRateViewModel.Instance. A row state change recomputes the header state, and a header change
 * rewrites every measure and then refreshes the rows. The skip field stops each handler from
 * reacting to changes the other one makes.
 */
using SolveTia.Datas.MeasuresDatas;
using SolveTia.ViewModels.CalibrationViewModels;
using System.Collections.ObjectModel;

namespace SolveTia.Components.ListViews
{

    public partial class CountRateVallatraCrnListViewCalibrationPopUp : ContentView
    {
        public ObservableCollection<Measure>? ItemSource
        {
            get { return (ObservableCollection<Measure>?)GetValue(ItemSourceProperty); }
            set { SetValue(ItemSourceProperty, value); }
        }

        public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create("ItemSource", typeof(ObservableCollection<Measure>),
            typeof(CountRateViewModel), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);

        public CountRateVallatraCrnListViewCalibrationPopUp()
        {
            InitializeComponent();
            BindingContext = CountRateViewModel.Instance;
            // The list binds to this control's ItemSource rather than to the view-model
            // BindingContext set just above, so the caller supplies the rows.
            MeasureTableList.SetBinding(Syncfusion.Maui.ListView.SfListView.ItemsSourceProperty, new Binding("ItemSource", source: this));
        }

        /// <summary>
        /// True while a handler is changing selection state, so that setting selectAll.IsChecked
        /// does not start a full select or clear.
        /// </summary>
        private bool skip = false;
        private void Element_OnHandlerChanged(object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
        {
            int numberOfmeasures = CountRateViewModel.Instance.ListOfMeasures.Count;
            int numberofselectedmeasures = 0;
            CountRateViewModel.Instance.ListOfMeasures.ToList().ForEach(m =>
            {
                if (m.Selected)
                    numberofselectedmeasures++;
            });
            if (!skip)
            {
                skip = true;
                // Example: 2 of 5 selected gives the indeterminate (null) header, 5 of 5 checks it
                // and 0 of 5 clears it; with no measures, 0 equals 0, so the header is checked.
                if (numberOfmeasures == numberofselectedmeasures)
                {
                    selectAll.IsChecked = true;
                    selectAll.TickColor = Colors.White;
                }
                else if (numberofselectedmeasures == 0)
                {
                    selectAll.IsChecked = false;
                    selectAll.TickColor = Colors.White;
                }
                else
                {
                    selectAll.IsChecked = null;
                    selectAll.TickColor = Color.FromHex("#13b7bb");
                }

                skip = false;
            }
            else
            {
                selectAll.TickColor = Colors.White;
            }
        }
        private void SelectAll_StateChanged(object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
        {
            if (!skip)
            {
                skip = true;
                if (e.IsChecked is true)
                    CountRateViewModel.Instance.ListOfMeasures.ToList().ForEach(m => m.Selected = true);
                else if (e.IsChecked is false)
                    CountRateViewModel.Instance.ListOfMeasures.ToList().ForEach(m => m.Selected = false);
                else
                {
                    selectAll.IsChecked = false;
                    CountRateViewModel.Instance.ListOfMeasures.ToList().ForEach(m => m.Selected = false);
                }
                // Redraws the rows, because their Selected values changed underneath the list.
                MeasureTableList.RefreshItem(0, CountRateViewModel.Instance.ListOfMeasures.Count, true);
                skip = false;
            }
        }
    }
    // ReSharper restore InconsistentNaming
}
