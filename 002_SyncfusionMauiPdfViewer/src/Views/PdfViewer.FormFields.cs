/*
 * Turns checkbox, combo box and button fields loaded from a PDF form into viewer-side form field
 * objects. Each constructor creates one widget per item of the loaded field, or one widget from
 * the field's own bounds when it has no items. It adjusts the bounds for page rotation and copies
 * the border width and colors. Checkbox and combo box values change through setters that skip
 * unchanged values and read-only fields, and raise property-changed notifications carrying the old
 * and new values. Reset clears these values, UpdateImportedValue reads them back from the loaded
 * field after an import, and Save writes them and the visibility into the loaded field.
 */
using Syncfusion.Drawing;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;
namespace Syncfusion.Maui.PdfViewer
{
    #region CheckBoxFormField

    /// <summary>
    /// Represents a checkbox form field widget in the PDF document.
    /// </summary>

    public class CheckboxFormField : FormField
    {
        /// <summary>
        /// Checked state of the field as a whole. In mutually exclusive fields the CheckedIndex
        /// setter keeps it in step with checkedIndex.
        /// </summary>
        bool isChecked;
        /// <summary>
        /// Position in FormWidgets of the checked widget, or -1 when none is checked. It is used
        /// only when IsMutuallyExclusive is true.
        /// </summary>
        int checkedIndex;
        internal CheckBoxStyle Style { get; set; }
        /// <summary>
        /// Set only by the constructor. It is true when the items' export values are not all equal,
        /// and then only one widget can be checked at a time.
        /// </summary>
        internal bool IsMutuallyExclusive { get; }

        /// <summary>
        /// Gets the index of the checked item in the form field.
        /// </summary>

        internal int CheckedIndex
        {
            get
            {
                return checkedIndex;
            }
            set
            {
                // Read-only fields and unchanged values are ignored, so no notification is raised
                // in those cases.
                if (checkedIndex != value && !ReadOnly)
                {
                    int oldValue = checkedIndex;
                    checkedIndex = value;
                    // Any index other than -1 checks the field and -1 unchecks it. This raises the
                    // IsChecked notification before the CheckedIndex notification below.
                    IsChecked = checkedIndex != -1;
                    //Update Checked Items
                    for (int i = 0; i < FormWidgets.Count; i++)
                    {
                        if (FormWidgets[i] is CheckBoxWidget button)
                        {
                            // Exactly one widget stays checked. For example, index 2 checks widget
                            // 2 and clears widgets 0, 1 and 3, while -1 clears them all. Widgets
                            // that are not CheckBoxWidget are left alone.
                            button.IsChecked = i == checkedIndex;
                        }
                    }
                    // Raised after the widgets are updated, so handlers already see the new widget
                    // states.
                    OnPropertyChanged(nameof(CheckedIndex), oldValue, checkedIndex);
                }
            }
        }

        /// <summary>
        ///  Gets the checked state of the check box field.
        /// </summary>

        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                if (isChecked != value && !ReadOnly)
                {
                    bool oldValue = isChecked;
                    isChecked = value;
                    OnPropertyChanged(nameof(IsChecked), oldValue, isChecked);
                }
            }
        }

        internal CheckboxFormField(PdfLoadedCheckBoxField loadedCheckBox,int pageIndex) : base(loadedCheckBox, pageIndex)
        {
            // Starts with nothing selected, so a later CheckedIndex assignment in this constructor
            // counts as a change from -1 and is applied.
            checkedIndex = -1;
            isChecked = loadedCheckBox.Checked;
            Style = loadedCheckBox.Style;
            // A field with no separate items is drawn by a single widget, using the field's own
            // bounds and the page index passed in.
            if (loadedCheckBox.Items.Count == 0)
            {
                RectF bounds = new RectF(loadedCheckBox.Bounds.X, loadedCheckBox.Bounds.Y, loadedCheckBox.Bounds.Width, loadedCheckBox.Bounds.Height);
                // Rotates the PDF bounds to match the page's rotation, using the page size, so the
                // widget lines up with the rendered page.
                bounds = (RectF)ConversionUtil.AdjustForRotation(loadedCheckBox.Page.Size.Width, loadedCheckBox.Page.Size.Height, loadedCheckBox.Page.Rotation, bounds);

                CheckBoxWidget formWidget = new CheckBoxWidget(this, bounds, pageIndex);
                formWidget.BackColor = new Microsoft.Maui.Graphics.Color(loadedCheckBox.BackColor.R, loadedCheckBox.BackColor.G, loadedCheckBox.BackColor.B, loadedCheckBox.BackColor.A);
                formWidget.BorderColor = new Microsoft.Maui.Graphics.Color(loadedCheckBox.BorderColor.R, loadedCheckBox.BorderColor.G, loadedCheckBox.BorderColor.B, loadedCheckBox.BorderColor.A);
                formWidget.ForeColor = new Microsoft.Maui.Graphics.Color(loadedCheckBox.ForeColor.R, loadedCheckBox.ForeColor.G, loadedCheckBox.ForeColor.B, loadedCheckBox.ForeColor.A);
                formWidget.BorderWidth = loadedCheckBox.BorderWidth;
                formWidget.IsChecked = loadedCheckBox.Checked;
                FormWidgets.Add(formWidget);
            }
            else
            {
                //Load All Items
                string oldValue = loadedCheckBox.Items[0].ExportValue;
                // Each item becomes its own widget. The first item's export value is the
                // reference, so any item with a different value marks the field as mutually
                // exclusive.
                foreach (PdfLoadedCheckBoxItem item in loadedCheckBox.Items)
                {
                    RectF bounds = new RectF(item.Bounds.X, item.Bounds.Y, item.Bounds.Width, item.Bounds.Height);
                    bounds = (RectF)ConversionUtil.AdjustForRotation(item.Page.Size.Width, item.Page.Size.Height, item.Page.Rotation, bounds);

                    // Each widget takes its item's own page index, so the items of one field can
                    // sit on different pages.
                    CheckBoxWidget button = new CheckBoxWidget(this, bounds, item.PageIndex);
                    button.IsChecked = item.Checked;
                    button.BackColor = new Microsoft.Maui.Graphics.Color(loadedCheckBox.BackColor.R, loadedCheckBox.BackColor.G, loadedCheckBox.BackColor.B, loadedCheckBox.BackColor.A);
                    button.BorderColor = new Microsoft.Maui.Graphics.Color(loadedCheckBox.BorderColor.R, loadedCheckBox.BorderColor.G, loadedCheckBox.BorderColor.B, loadedCheckBox.BorderColor.A);
                    button.ForeColor = new Microsoft.Maui.Graphics.Color(loadedCheckBox.ForeColor.R, loadedCheckBox.ForeColor.G, loadedCheckBox.ForeColor.B, loadedCheckBox.ForeColor.A);
                    // Border width comes from the item, while the three colors come from the
                    // field.
                    button.BorderWidth = item.BorderWidth;
                    FormWidgets.Add(button);
                    if (item.ExportValue != oldValue)
                        IsMutuallyExclusive = true;
                }
                // Only exclusive fields track a checked index. The first checked widget wins: if
                // widgets 0 and 2 are both checked, CheckedIndex becomes 0 and the setter unchecks
                // widget 2, unless the field is read-only.
                if (IsMutuallyExclusive)
                {
                    //Find Checked Item
                    var checkedItem = FormWidgets.Where(x => x is CheckBoxWidget widget && widget.IsChecked).FirstOrDefault();
                    // FirstOrDefault gives null when no widget is checked. That fails this test
                    // and leaves checkedIndex at -1.
                    if (checkedItem is CheckBoxWidget)
                        //CheckedIndex will also make the IsChecked as true so no need to update IsChecked here.
                        CheckedIndex = FormWidgets.IndexOf(checkedItem);
                }
            }
        }

        /// <summary>
        /// Base state is reset first, then the field is unchecked. Exclusive fields also set the
        /// index to -1, which unchecks every widget. Both setters do nothing on read-only fields.
        /// </summary>
        internal override void Reset()
        {
            base.Reset();
            IsChecked = false;
            if (IsMutuallyExclusive)
                CheckedIndex = -1;
        }

        /// <summary>
        /// Reads the checked state back from the loaded field after the base update.
        /// </summary>
        internal override void UpdateImportedValue()
        {
            base.UpdateImportedValue();
            if (LoadedField is PdfLoadedCheckBoxField loadedField)
            {
                if (IsMutuallyExclusive)
                {
                    // The constructor adds one widget per item in item order, so an item index can
                    // be used as a CheckedIndex. If no item is checked, CheckedIndex keeps its
                    // current value.
                    for (int i = 0; i < loadedField.Items.Count; i++)
                    {
                        if (loadedField.Items[i].Checked)
                        {
                            CheckedIndex = i;
                            break;
                        }
                    }
                }
                else
                    IsChecked = loadedField.Checked;
            }
        }

        /// <summary>
        /// Writes the checked state and visibility into the loaded field after the base save.
        /// </summary>
        internal override void Save()
        {
            base.Save();
            if (LoadedField is PdfLoadedCheckBoxField loadedField)
            {
                if (IsMutuallyExclusive)
                {
                    for (int i = 0; i < loadedField.Items.Count; i++)
                    {
                        // Checks only the item at CheckedIndex and unchecks the rest. An index of
                        // -1 unchecks every item.
                        loadedField.Items[i].Checked = i == CheckedIndex;
                    }
                }
                else
                    loadedField.Checked = IsChecked;
                // Visibility is written for both exclusive and non-exclusive fields.
                loadedField.Visibility = IsVisible ? PdfFormFieldVisibility.Visible : PdfFormFieldVisibility.Hidden;
            }
        }

    }
    #endregion

    #region ComboBoxFormField

    /// <summary>
    /// Represents a ComboBox form field widget in the PDF document.
    /// </summary>
    
    public class ComboBoxFormField : FormField
    {
        /// <summary>
        /// Builds widgets the same way the checkbox does, then fills Items from the option values
        /// and sets the starting selection.
        /// </summary>
        internal ComboBoxFormField(PdfLoadedComboBoxField loadedComboBox,int pageIndex) : base(loadedComboBox,pageIndex)
        {
            // With no separate items, one widget is made from the field's bounds on the page index
            // passed in.
            if (loadedComboBox.Items.Count == 0)
            {
                RectF bounds = new RectF(loadedComboBox.Bounds.X, loadedComboBox.Bounds.Y, loadedComboBox.Bounds.Width, loadedComboBox.Bounds.Height);
                bounds = (RectF)ConversionUtil.AdjustForRotation(loadedComboBox.Page.Size.Width, loadedComboBox.Page.Size.Height, loadedComboBox.Page.Rotation, bounds);

                FormWidget formWidget = new FormWidget(this, bounds, pageIndex);
                formWidget.BackColor = new Microsoft.Maui.Graphics.Color(loadedComboBox.BackColor.R, loadedComboBox.BackColor.G, loadedComboBox.BackColor.B, loadedComboBox.BackColor.A);
                formWidget.BorderColor = new Microsoft.Maui.Graphics.Color(loadedComboBox.BorderColor.R, loadedComboBox.BorderColor.G, loadedComboBox.BorderColor.B, loadedComboBox.BorderColor.A);
                formWidget.ForeColor = new Microsoft.Maui.Graphics.Color(loadedComboBox.ForeColor.R, loadedComboBox.ForeColor.G, loadedComboBox.ForeColor.B, loadedComboBox.ForeColor.A);
                formWidget.BorderWidth = loadedComboBox.BorderWidth;
                FormWidgets.Add(formWidget);
            }
            else
            {
                //Load All Items
                foreach (PdfLoadedComboBoxItem item in loadedComboBox.Items)
                {
                    RectF bounds = new RectF(item.Bounds.X, item.Bounds.Y, item.Bounds.Width, item.Bounds.Height);
                    bounds = (RectF)ConversionUtil.AdjustForRotation(item.Page.Size.Width, item.Page.Size.Height, item.Page.Rotation, bounds);

                    // Each item's widget uses its own page index and border width, with colors
                    // from the field.
                    FormWidget formWidget = new FormWidget(this, bounds, item.PageIndex);
                    formWidget.BackColor = new Microsoft.Maui.Graphics.Color(loadedComboBox.BackColor.R, loadedComboBox.BackColor.G, loadedComboBox.BackColor.B, loadedComboBox.BackColor.A);
                    formWidget.BorderColor = new Microsoft.Maui.Graphics.Color(loadedComboBox.BorderColor.R, loadedComboBox.BorderColor.G, loadedComboBox.BorderColor.B, loadedComboBox.BorderColor.A);
                    formWidget.ForeColor = new Microsoft.Maui.Graphics.Color(loadedComboBox.ForeColor.R, loadedComboBox.ForeColor.G, loadedComboBox.ForeColor.B, loadedComboBox.ForeColor.A);
                    formWidget.BorderWidth = item.BorderWidth;
                    FormWidgets.Add(formWidget);
                }
            }
            // Items holds the display text of each option, in the same order as Values.
            Items = new List<string>();
            for (int i = 0; i < loadedComboBox.Values.Count; i++)
                Items.Add(loadedComboBox.Values[i].Text);
            // A negative SelectedIndex means nothing is selected, and selectedItem stays empty.
            // Setting the backing field directly skips the read-only check and raises no
            // notification while loading.
            if(loadedComboBox.SelectedIndex >= 0)
                selectedItem = loadedComboBox.Values[loadedComboBox.SelectedIndex].Text;
        }

        internal override void UpdateImportedValue()
        {
            base.UpdateImportedValue();
            if (LoadedField is PdfLoadedComboBoxField loadedField)
            {
                // When the imported field has no selection, SelectedItem keeps its previous value
                // instead of being cleared.
                if(loadedField.SelectedIndex >= 0)
                    SelectedItem = loadedField.Values[loadedField.SelectedIndex].Text;
            }
        }
        /// <summary>
        /// Gets the collection of items in the dropdown form field.
        /// </summary>
        
        public List<string> Items { get; }

        /// <summary>
        /// Backing value for SelectedItem. It starts empty, which Save treats as no selection.
        /// </summary>
        string selectedItem = string.Empty;

        /// <summary>
        /// Gets the selected item in the form field.
        /// </summary>
        
        public string SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                if (selectedItem != value && !ReadOnly)
                {
                    string oldValue = selectedItem;
                    selectedItem = value;
                    OnPropertyChanged(nameof(SelectedItem), oldValue, selectedItem);
                }
            }
        }

        internal override void Reset()
        {
            base.Reset();
            // Reset picks the first option rather than clearing the selection, or an empty string
            // when there are no options. The setter leaves read-only fields unchanged.
            SelectedItem = Items.Count > 0 ? Items[0] : string.Empty;
        }

        internal override void Save()
        {
            base.Save();
            if (LoadedField is PdfLoadedComboBoxField loadedField)
            {
                // An empty selection writes nothing, not even the visibility, so the loaded field
                // keeps whatever it already stores.
                if (!string.IsNullOrEmpty(SelectedItem))
                {
                    loadedField.SelectedValue = SelectedItem;
                    loadedField.Visibility = IsVisible ? PdfFormFieldVisibility.Visible : PdfFormFieldVisibility.Hidden;
                }
            }
        }
    }

    #endregion
    
    #region ButtonFormField
    /// <summary>
    /// Represents a Button form field widget in the PDF document.
    /// </summary>
    
    public class ButtonFormField : FormField
    {
        /// <summary>
        /// Caption text, read once from the loaded button when it is created.
        /// </summary>
        internal string Text { get; }

        internal float FontSize { get; }

        internal PdfDestination ? Destination { get; }

        /// <summary>
        /// Fill brush taken from the loaded button. Button widgets get no BackColor, unlike
        /// checkbox and combo box widgets.
        /// </summary>
        internal PdfBrush BackBrush { get; }

        internal ButtonFormField(PdfLoadedButtonField loadedButton,int pageIndex) : base(loadedButton,pageIndex)
        {
            Text = loadedButton.Text;
            BackBrush = loadedButton.BackBrush;
            // The font size is stored already multiplied by
            // AnnotationConstants.PageSizeMultiplier.
            FontSize = (float)(loadedButton.Font.Size * AnnotationConstants.PageSizeMultiplier);
            if (loadedButton.Items.Count == 0)
            {
                RectF bounds = new RectF(loadedButton.Bounds.X, loadedButton.Bounds.Y, loadedButton.Bounds.Width, loadedButton.Bounds.Height);
                bounds = (RectF)ConversionUtil.AdjustForRotation(loadedButton.Page.Size.Width, loadedButton.Page.Size.Height, loadedButton.Page.Rotation, bounds);

                // A button with no separate items gets one widget from its own bounds, with border
                // and fore colors copied but no back color.
                FormWidget formWidget = new FormWidget(this, bounds, pageIndex);
                formWidget.BorderColor = new Microsoft.Maui.Graphics.Color(loadedButton.BorderColor.R, loadedButton.BorderColor.G, loadedButton.BorderColor.B, loadedButton.BorderColor.A);
                formWidget.ForeColor = new Microsoft.Maui.Graphics.Color(loadedButton.ForeColor.R, loadedButton.ForeColor.G, loadedButton.ForeColor.B, loadedButton.ForeColor.A);
                formWidget.BorderWidth = loadedButton.BorderWidth;
                FormWidgets.Add(formWidget);
            }
            else
            {
                //Load All Items
                foreach (PdfLoadedButtonItem item in loadedButton.Items)
                {
                    RectF bounds = new RectF(item.Bounds.X, item.Bounds.Y, item.Bounds.Width, item.Bounds.Height);
                    bounds = (RectF)ConversionUtil.AdjustForRotation(item.Page.Size.Width, item.Page.Size.Height, item.Page.Rotation, bounds);

                    FormWidget formWidget = new FormWidget(this, bounds,item.PageIndex);
                    formWidget.BorderColor = new Microsoft.Maui.Graphics.Color(loadedButton.BorderColor.R, loadedButton.BorderColor.G, loadedButton.BorderColor.B, loadedButton.BorderColor.A);
                    formWidget.ForeColor = new Microsoft.Maui.Graphics.Color(loadedButton.ForeColor.R, loadedButton.ForeColor.G, loadedButton.ForeColor.B, loadedButton.ForeColor.A);
                    formWidget.BorderWidth = item.BorderWidth;
                    FormWidgets.Add(formWidget);
                }
            }
            // A mouse-up action takes precedence over a mouse-down action. Only a go-to action
            // sets Destination, so any other action type leaves it null.
            if (loadedButton.MouseUp != null || loadedButton.MouseDown != null)
            {
                PdfAction ? action = loadedButton.MouseUp != null ? loadedButton.MouseUp : loadedButton.MouseDown;
                if (action is PdfGoToAction goToAction)
                {
                    Destination = goToAction.Destination;
                }
            }
        }
    }
    #endregion
}
