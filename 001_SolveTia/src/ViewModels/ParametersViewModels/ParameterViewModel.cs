/*
 * Holds the visibility flags for the parameters page and passes a refresh on to the global-info
 * view models of three sensor families. The constructor sets the flags once through
 * SetViewsVisibility, based on SensorsChecker.IsRLight(). The flags stay as they are until
 * SetViewsVisibility is called again. UpdateParameterPageDatas asks each family's shared instance
 * to re-read its own data, in a fixed order.
 */
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraLightsViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraStickViewModels;

namespace SolveTia.ViewModels.ParametersViewModels
{
    public class ParameterViewModel : BaseViewModel
    {
        /// <summary>
        /// Single shared instance. Creating it runs the constructor, so the sensor check is
        /// evaluated at that moment and not later.
        /// </summary>
        public static ParameterViewModel Instance { get; } = new();

        #region Private
        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public ParameterViewModel()
        {
            SetViewsVisibility();
        }
        #endregion

        #region Commands
        #endregion

        #region Binded Properties
        #endregion

        #region Methods

        /// <summary>
        /// Calls UpdateAll on the VallatraBoxOld, VallatraLights and Sticks global view models
        /// through their static Instance properties. Each one refreshes its own bound values.
        /// </summary>
        public void UpdateParameterPageDatas()
        {
            SensorGlobalVallatraBoxOldViewModel.Instance.UpdateAll();
            SensorGlobalVallatraLightsViewModel.Instance.UpdateAll();
            SensorGlobalSticksViewModel.Instance.UpdateAll();
        }

        /// <summary>
        /// The visibility flags are read and written through BaseViewModel's GetValue/SetValue
        /// pair.
        /// </summary>
        public bool IsVisibleGlobalInfo
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool IsVisibleWifis
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool IsVisibleSeuil
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool IsVisibleGlobalInfoVallatraLights
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool IsVisibleDetectLimit
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool IsVisibleSSIDBlock
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        /// <summary>
        /// Picks one of two fixed layouts. When IsRLight() is true, the VallatraLights global info
        /// and the SSID block are shown, and the generic info, wifi and threshold blocks are
        /// hidden. Otherwise it is the reverse. IsVisibleDetectLimit is false in both layouts.
        /// </summary>
        public void SetViewsVisibility()
        { 
            if (SolveTia.Utils.Helpers.SensorsChecker.IsRLight())
            {
                IsVisibleGlobalInfo = false;
                IsVisibleWifis = false;
                IsVisibleSeuil = false;
                IsVisibleGlobalInfoVallatraLights = true;
                IsVisibleSSIDBlock = true;
                IsVisibleDetectLimit = false;
            }
            else
            {
                IsVisibleGlobalInfo = true;
                IsVisibleWifis = true;
                IsVisibleSeuil = true;
                IsVisibleGlobalInfoVallatraLights = false;
                IsVisibleSSIDBlock = false;
                IsVisibleDetectLimit = false;
            }
        }

        #endregion
    }
}
