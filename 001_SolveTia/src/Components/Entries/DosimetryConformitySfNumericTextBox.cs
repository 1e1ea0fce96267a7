/*
 * Combines a numeric entry and a unit label, side by side inside a bordered frame, into one
 * reusable input. The constructor first builds the visual tree and then binds the inner entry's
 * Value, IsEnabled, Minimum and Maximum, and the label's Text, to this control's own bindable
 * properties, so a page sets everything through the outer control. Edits in the entry come back
 * out through the Value property and a parameterless ValueChange event.
 */
#pragma warning disable
namespace SolveTia.Components.Entries
{
	public class DosimetryConformitySfNumericTextBox : global::Microsoft.Maui.Controls.Frame
	{
		private global::Syncfusion.Maui.Inputs.SfNumericEntry NumericTextBox;
		private global::Microsoft.Maui.Controls.Label TextUnit;

		public DosimetryConformitySfNumericTextBox()
		{
			// This must run before the SetBinding calls below, because it creates NumericTextBox
			// and TextUnit and assigns them to the fields, which are null until then.
			InitializeComponent();
			((global::Microsoft.Maui.Controls.BindableObject)NumericTextBox).SetBinding(global::Syncfusion.Maui.Inputs.SfNumericEntry.ValueProperty, new global::Microsoft.Maui.Controls.Binding("Value", global::Microsoft.Maui.Controls.BindingMode.Default, null, null, null, this));
			((global::Microsoft.Maui.Controls.BindableObject)NumericTextBox).SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsEnabledProperty, new global::Microsoft.Maui.Controls.Binding("Activate", global::Microsoft.Maui.Controls.BindingMode.Default, null, null, null, this));
			((global::Microsoft.Maui.Controls.BindableObject)NumericTextBox).SetBinding(global::Syncfusion.Maui.Inputs.SfNumericEntry.MinimumProperty, new global::Microsoft.Maui.Controls.Binding("Minimum", global::Microsoft.Maui.Controls.BindingMode.Default, null, null, null, this));
			((global::Microsoft.Maui.Controls.BindableObject)NumericTextBox).SetBinding(global::Syncfusion.Maui.Inputs.SfNumericEntry.MaximumProperty, new global::Microsoft.Maui.Controls.Binding("Maximum", global::Microsoft.Maui.Controls.BindingMode.Default, null, null, null, this));
			((global::Microsoft.Maui.Controls.BindableObject)TextUnit).SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("Unit", global::Microsoft.Maui.Controls.BindingMode.Default, null, null, null, this));
			// The entry's change mode is set to OnLostFocus, so this handler fires when typing is
			// committed on leaving the entry, not on every keystroke.
			NumericTextBox.ValueChanged += NumericTextBox_ValueChanged;
		}

		/// <summary>
		/// Reuses an existing name scope or creates one, and registers both inner views by name. It
		/// then styles the frame with no padding, and places the entry and label in a row
		/// FlexLayout, each with a relative basis of 0.5 so they split the width evenly. That
		/// layout becomes the frame's content.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.MemberNotNull("NumericTextBox")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNull("TextUnit")]
		private void InitializeComponent()
		{
			var nameScope = global::Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this) ?? new global::Microsoft.Maui.Controls.Internals.NameScope();
			global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, nameScope);
			var frame_controlTemplate_stateLayout = new global::Microsoft.Maui.Controls.FlexLayout();
			var nTBX = new global::Syncfusion.Maui.Inputs.SfNumericEntry();
			nameScope.RegisterName("NumericTextBox", nTBX);
			if (((global::Microsoft.Maui.Controls.Element)nTBX).StyleId == null) ((global::Microsoft.Maui.Controls.Element)nTBX).StyleId = "NumericTextBox";
			var txtU = new global::Microsoft.Maui.Controls.Label();
			nameScope.RegisterName("TextUnit", txtU);
			if (((global::Microsoft.Maui.Controls.Element)txtU).StyleId == null) ((global::Microsoft.Maui.Controls.Element)txtU).StyleId = "TextUnit";
			this.NumericTextBox = nTBX;
			this.TextUnit = txtU;
			this.SetValue(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, new global::Microsoft.Maui.Graphics.Color(0.2784314f, 0.45882353f, 0.5686275f, 1f));
			this.SetValue(global::Microsoft.Maui.Controls.Frame.BorderColorProperty, new global::Microsoft.Maui.Graphics.Color(0.6862745f, 0.76862746f, 0.83137256f, 1f));
			this.SetValue(global::Microsoft.Maui.Controls.Frame.CornerRadiusProperty, 6f);
			this.SetValue(global::Microsoft.Maui.Controls.Compatibility.Layout.IsClippedToBoundsProperty, false);
			this.SetValue(global::Microsoft.Maui.Controls.Compatibility.Layout.PaddingProperty, new global::Microsoft.Maui.Thickness(0.0));
			frame_controlTemplate_stateLayout.SetValue(global::Microsoft.Maui.Controls.FlexLayout.DirectionProperty, global::Microsoft.Maui.Layouts.FlexDirection.Row);
			nTBX.SetValue(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, global::Microsoft.Maui.Graphics.Colors.White);
			nTBX.SetValue(global::Microsoft.Maui.Controls.FlexLayout.BasisProperty, new global::Microsoft.Maui.Layouts.FlexBasis(0.5f, true));
			nTBX.SetValue(global::Syncfusion.Maui.Inputs.SfNumericEntry.FontFamilyProperty, "TitilliumWeb-Regular");
			nTBX.SetValue(global::Syncfusion.Maui.Inputs.SfNumericEntry.FontSizeProperty, 20.0);
			nTBX.SetValue(global::Microsoft.Maui.Controls.VisualElement.IsEnabledProperty, true);
			nTBX.SetValue(global::Syncfusion.Maui.Inputs.SfNumericEntry.StrokeProperty, new global::Microsoft.Maui.Controls.SolidColorBrush(new global::Microsoft.Maui.Graphics.Color(0.6862745f, 0.76862746f, 0.83137256f, 1f)));
			nTBX.SetValue(global::Syncfusion.Maui.Inputs.SfNumericEntry.TextColorProperty, new global::Microsoft.Maui.Graphics.Color(0.11372549f, 0.11372549f, 0.11372549f, 1f));
			nTBX.SetValue(global::Syncfusion.Maui.Inputs.SfNumericEntry.ValueChangeModeProperty, global::Syncfusion.Maui.Inputs.ValueChangeMode.OnLostFocus);
			var commonStates = new global::Microsoft.Maui.Controls.VisualStateGroup() { Name = "CommonStates" };
			var normalState = new global::Microsoft.Maui.Controls.VisualState() { Name = "Normal" };
			normalState.Setters.Add(new global::Microsoft.Maui.Controls.Setter() { Property = global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, Value = global::Microsoft.Maui.Graphics.Colors.White });
			commonStates.States.Add(normalState);
			var disabledState = new global::Microsoft.Maui.Controls.VisualState() { Name = "Disabled" };
			disabledState.Setters.Add(new global::Microsoft.Maui.Controls.Setter() { Property = global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, Value = global::Microsoft.Maui.Graphics.Color.FromArgb("#E4E4E4") });
			commonStates.States.Add(disabledState);
			nTBX.SetValue(global::Microsoft.Maui.Controls.VisualStateManager.VisualStateGroupsProperty, new global::Microsoft.Maui.Controls.VisualStateGroupList() { commonStates });
			((global::Microsoft.Maui.Controls.Layout)frame_controlTemplate_stateLayout).Children.Add((global::Microsoft.Maui.IView)nTBX);
			txtU.SetValue(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, new global::Microsoft.Maui.Graphics.Color(0.2784314f, 0.45882353f, 0.5686275f, 1f));
			txtU.SetValue(global::Microsoft.Maui.Controls.FlexLayout.BasisProperty, new global::Microsoft.Maui.Layouts.FlexBasis(0.5f, true));
			txtU.SetValue(global::Microsoft.Maui.Controls.Label.FontFamilyProperty, "TitilliumWeb-Bold");
			txtU.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 16.0);
			txtU.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
			txtU.SetValue(global::Microsoft.Maui.Controls.Label.HorizontalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
			txtU.SetValue(global::Microsoft.Maui.Controls.Label.PaddingProperty, new global::Microsoft.Maui.Thickness(0.0));
			txtU.SetValue(global::Microsoft.Maui.Controls.Label.TextColorProperty, global::Microsoft.Maui.Graphics.Colors.White);
			txtU.SetValue(global::Microsoft.Maui.Controls.Label.VerticalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
			((global::Microsoft.Maui.Controls.Layout)frame_controlTemplate_stateLayout).Children.Add((global::Microsoft.Maui.IView)txtU);
			this.SetValue(global::Microsoft.Maui.Controls.ContentView.ContentProperty, frame_controlTemplate_stateLayout);
		}

		/// <summary>
		/// This is TwoWay by default, so when a page binds to Value, a number committed in the
		/// inner entry flows back to the page's source.
		/// </summary>
		public static readonly global::Microsoft.Maui.Controls.BindableProperty ValueProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: "Value", returnType: typeof(double), declaringType: typeof(global::SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.DosimetryConformityVallatraOpViewModel), defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.TwoWay);
		
		public double Value
		{
			get
			{
				// Unboxes the stored value, which is 0 until something sets it.
				return (double)this.GetValue(ValueProperty);
			}
			set
			{
				this.SetValue(ValueProperty, value);
			}
		}
		
		/// <summary>
		/// The registered name is "Activate", which matches both the constructor's binding path and
		/// the CLR property, even though the field is called BoolProperty.
		/// </summary>
		public static readonly global::Microsoft.Maui.Controls.BindableProperty BoolProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: "Activate", returnType: typeof(bool), declaringType: typeof(global::SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.DosimetryConformityVallatraOpViewModel), defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.TwoWay);
		
		public bool Activate
		{
			get
			{
				return (bool)this.GetValue(BoolProperty);
			}
			set
			{
				this.SetValue(BoolProperty, value);
			}
		}
		
		public static readonly global::Microsoft.Maui.Controls.BindableProperty TextProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: "Unit", returnType: typeof(string), declaringType: typeof(global::SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.DosimetryConformityVallatraOpViewModel), defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.TwoWay);
		
		public string Unit
		{
			get
			{
				return (string)this.GetValue(TextProperty);
			}
			set
			{
				this.SetValue(TextProperty, value);
			}
		}
		
		public static readonly global::Microsoft.Maui.Controls.BindableProperty NumberProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: "NumberDigits", returnType: typeof(int), declaringType: typeof(global::SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.DosimetryConformityVallatraOpViewModel), defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.TwoWay);
		
		public int NumberDigits
		{
			get
			{
				return (int)this.GetValue(NumberProperty);
			}
			set
			{
				this.SetValue(NumberProperty, value);
			}
		}
		
		/// <summary>
		/// These are typed object and passed straight through to the entry's Minimum and Maximum,
		/// which constrain the values it accepts.
		/// </summary>
		public static readonly global::Microsoft.Maui.Controls.BindableProperty MinimumValueProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: "Minimum", returnType: typeof(object), declaringType: typeof(global::SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.DosimetryConformityVallatraOpViewModel), defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.TwoWay);
		
		public object Minimum
		{
			get
			{
				return this.GetValue(MinimumValueProperty);
			}
			set
			{
				this.SetValue(MinimumValueProperty, value);
			}
		}
		
		public static readonly global::Microsoft.Maui.Controls.BindableProperty MaximumValueProperty = global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName: "Maximum", returnType: typeof(object), declaringType: typeof(global::SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.DosimetryConformityVallatraOpViewModel), defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.TwoWay);
		
		public object Maximum
		{
			get
			{
				return this.GetValue(MaximumValueProperty);
			}
			set
			{
				this.SetValue(MaximumValueProperty, value);
			}
		}

		/// <summary>
		/// The sender is this control and the args are always EventArgs.Empty, so subscribers must
		/// read the new number from Value.
		/// </summary>
		public event System.EventHandler ValueChange;

		private void NumericTextBox_ValueChanged(object sender, Syncfusion.Maui.Inputs.NumericEntryValueChangedEventArgs e)
		{
			// Without this check, raising the event with no subscribers would dereference a null
			// delegate.
			if (ValueChange != null)
			{
				// Raise the event in the usual way
				ValueChange(this, System.EventArgs.Empty);
			}
		}

		/// <summary>
		/// This acts only when the shared view model instance has a nonzero MeasureDuration;
		/// otherwise a completed entry does nothing.
		/// </summary>
		private void NumericTextBox_Completed(object sender, System.EventArgs e)
		{
			if(ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.DosimetryConformityVallatraOpViewModel.Instance.MeasureDuration != 0)
			{
                // Dropping focus first lets the OnLostFocus mode commit the typed text before
                // measurement begins.
                this.NumericTextBox.Unfocus();
                // The button title switches to the localized stop text before StartMesure is
                // called on the same shared instance.
                ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.DosimetryConformityVallatraOpViewModel.Instance.ButtonStartMeasurementTitle = SolveTia.Resources.Strings.AppRes.stop_measurement;
                ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.DosimetryConformityVallatraOpViewModel.Instance.StartMesure();
			}
            
        }
	}
}
