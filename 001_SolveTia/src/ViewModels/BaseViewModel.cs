/*
 * Gives view models a property store keyed by name that raises change notifications. Property
 * accessors call SetValue and GetValue, the compiler supplies the property name, and
 * PropertyChanged fires only when a stored value actually changes. The class also returns a
 * display name for whichever sensor type SensorsChecker reports, and it holds the shared sensor
 * image.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

using SolveTia.Resources.Strings;
using SolveTia.VallatraWeb;
using SolveTia.Services;
using SolveTia.Utils.Helpers;

namespace SolveTia.ViewModels
{
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store for every property routed through SetValue and GetValue, keyed by the
        /// caller's member name. Values are stored as object and cast back to T on read.
        /// </summary>
        private readonly Dictionary<string, object> _properties = new();

        public event PropertyChangedEventHandler? PropertyChanged;

        protected void SetValue<T>(T value, [CallerMemberName] string? propertyName = null)
        {
            // The first write seeds the key with default(T) so the comparison below has a
            // baseline. For example, a first set of a bool property to false matches the seeded
            // false, so no notification is raised.
            if (propertyName != null && !_properties.ContainsKey(propertyName))
            {
                _properties.Add(propertyName, default(T));
            }

            var oldValue = GetValue<T>(propertyName);

            if (!EqualityComparer<T>.Default.Equals(oldValue, value))
            {
                _properties[propertyName!] = value;
                OnPropertyChanged(propertyName);
            }
        }

        protected T GetValue<T>([CallerMemberName] string? propertyName = null)
        {
            if (propertyName != null && !_properties.ContainsKey(propertyName))
            {
                // A property that was never written reads as default(T), so string properties
                // start as null and bool properties start as false.
                return default(T)!;
            }

            return (T)_properties[propertyName!];
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The base reset clears only the sensor image, which notifies the view if an image was
        /// set.
        /// </summary>
        public virtual void ClearData()
        {
            SensorImageSource = null;
        }

        public string SensorFullName
        {
            get
            {
                // The checks run in order and the first match wins. A lights sensor that is none
                // of the three sub-kinds falls through to the remaining checks, and no match at
                // all yields an empty string. The name is computed on each read and raises no
                // change notification of its own.
                if (SensorsChecker.IsVallatraBoxOld())
                {
                    return Sensors.Old.VallatraBoxOld.VallatraBoxOld.VallatraBoxOldModel.Instance.SensorName;
                }

                if (SensorsChecker.IsVallatraStick())
                {
                    return Sensors.Stick.StickModel.Instance.SensorName;
                }

                if (SensorsChecker.IsVallatraBox())
                {
                    return Sensors.VallatraBox.VallatraBoxModel.Instance.Name;
                }

                if (SensorsChecker.IsVallatraOp())
                {
                    return Sensors.VallatraOp.VallatraOpModel.Instance.Name;
                }

                if (SensorsChecker.IsVallatraLights())
                {
                    if (SensorsChecker.IsRDetect())
                    {
                        return Sensors.VallatraLights.RDetect.RDetectModel.Instance.Name;
                    }

                    if (SensorsChecker.IsRLight())
                    {
                        return Sensors.VallatraLights.RLight.RLightModel.Instance.Name;
                    }

                    if (SensorsChecker.IsRUsb())
                    {
                        return Sensors.VallatraLights.RUSB.RUsbModel.Instance.Name;
                    }
                }

                if (SensorsChecker.IsVallatraCrn())
                {
                    return Sensors.VallatraCRN.VallatraCrnModel.Instance.Name;
                }

                if (SensorsChecker.IsRadNextGen())
                {
                    return Sensors.RadNextGen.RadNextGenModel.Instance.Name;
                }

                return "";
            }
        }

        public ImageSource? SensorImageSource
        {
            get => GetValue<ImageSource>();
            set => SetValue(value);
        }
    }
}
