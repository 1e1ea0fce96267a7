/*
 * Singleton view model that exposes the measure collection held by
 * CountingMeasureConformityVallatraLights for binding. The count-rate list control uses Instance
 * as its BindingContext.
 */
using SolveTia.Communications;
using SolveTia.Datas.CommunicationsDatas;
using SolveTia.Datas.MeasuresDatas;
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using SolveTia.Datas.DevicesDatas;
using SolveTia.BluetoothFunctions;
using SolveTia.Utils.Buffers;
using Microsoft.Maui.Dispatching;
using SolveTia.Resources.Strings;

namespace SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels
{
    public class CountingMeasureConformityVallatraLightsViewModel : BindableObject
    {
        private static CountingMeasureConformityVallatraLightsViewModel _instance;
        public static CountingMeasureConformityVallatraLightsViewModel Instance
        {
            get
            {
                // Created on the first Instance read, and later reads return that same object.
                if (_instance == null) _instance = new CountingMeasureConformityVallatraLightsViewModel();
                return _instance;
            }
        }

        public ObservableCollection<Measure> ItemSource
        {
            // There is no backing field, so each read returns whatever collection
            // CountingMeasureConformityVallatraLights.ItemSource holds at that moment.
            get => CountingMeasureConformityVallatraLights.ItemSource;
        }

        /// <summary>
        /// Private, so Instance is the only way to obtain an object.
        /// </summary>
        private CountingMeasureConformityVallatraLightsViewModel()
        {
        }
    }
}
