namespace Syncfusion.Maui.PdfViewer
{
    using System;
    using System.Collections.Generic;

    using Syncfusion.Pdf.Parsing;
    using Syncfusion.Pdf.Interactive;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// Represents a class for radio button form field.
    /// </summary>
    public class RadioButtonFormField : FormField
    {
        #region Properties

        /// <summary>
        /// Gets or sets a value indicates the value of selected item in radio button.
        /// </summary>
        public string SelectedItem
        {
            get
            {
                return this.selectedItem;
            }

            set
            {
                // Ignored while ReadOnly. Otherwise PropertyChanged is raised with the previous
                // value. Values are matched against Items by text.
                if (this.selectedItem != value && !ReadOnly)
                {
                    string oldValue = this.selectedItem;
                    this.selectedItem = value;
                    this.OnPropertyChanged(nameof(this.SelectedItem), oldValue, this.selectedItem);
                }
            }
        }

        /// <summary>
        /// Gets a value indicates the list of items to be populated in radio button.
        /// </summary>
        public List<string> Items { get; internal set; } = new List<string>();
        #endregion

        #region Fields

        /// <summary>
        /// Gets or sets a value indicates the text of selected item in radio button.
        /// </summary>
        private string selectedItem = string.Empty;
        #endregion


        #region Constructor & Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RadioButtonFormField"/> class.
        /// </summary>
        /// <param name="loadedRadioButton">Specifies the loaded radio button field.</param>
        /// <param name="pageIndex">Specifies the page index of the form field.</param>
        internal RadioButtonFormField(PdfLoadedRadioButtonListField loadedRadioButton,int pageIndex) : base(loadedRadioButton, pageIndex)
        {
            // One RadioButtonWidget is created per PDF item, each on its item's page and carrying
            // the item's export value.
            foreach (PdfLoadedRadioButtonItem radioButtonItem in loadedRadioButton.Items)
            {
                var radioButtonBounds = new RectF(radioButtonItem.Bounds.X, radioButtonItem.Bounds.Y, radioButtonItem.Bounds.Width, radioButtonItem.Bounds.Height);
                radioButtonBounds = (RectF)ConversionUtil.AdjustForRotation(radioButtonItem.Page.Size.Width, radioButtonItem.Page.Size.Height, radioButtonItem.Page.Rotation, radioButtonBounds);
                var radioButton = new RadioButtonWidget(this, radioButtonItem.Value, radioButtonBounds, radioButtonItem.PageIndex);
                radioButton.BackColor = new Color(radioButtonItem.BackColor.R, radioButtonItem.BackColor.G, radioButtonItem.BackColor.B, radioButtonItem.BackColor.A);
                // Border color is set only when the item has a border pen. Otherwise the widget
                // keeps its default.
                if (radioButtonItem.BorderPen != null)
                    radioButton.BorderColor = new Color(radioButtonItem.BorderPen.Color.R, radioButtonItem.BorderPen.Color.G, radioButtonItem.BorderPen.Color.B, radioButtonItem.BorderPen.Color.A);
                radioButton.ForeColor = new Color(radioButtonItem.ForeColor.R, radioButtonItem.ForeColor.G, radioButtonItem.ForeColor.B, radioButtonItem.ForeColor.A);
                radioButton.BorderWidth = radioButtonItem.BorderWidth;
                this.FormWidgets.Add(radioButton);
                this.Items.Add(radioButtonItem.Value);
                // Set on the backing field so no event fires during construction. If several items
                // are marked selected, the last one wins.
                if (radioButtonItem.Selected)
                {
                    this.selectedItem = radioButtonItem.Value;
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Updates imported value.
        /// </summary>
        internal override void UpdateImportedValue()
        {
            base.UpdateImportedValue();
            if (this.LoadedField is PdfLoadedRadioButtonListField radioButton)
            {
                // A SelectedIndex of -1, or one past the items, means no selection and leaves
                // SelectedItem unchanged.
                if (radioButton.SelectedIndex >= 0 && radioButton.SelectedIndex < radioButton.Items.Count)
                {
                    this.SelectedItem = radioButton.Items[radioButton.SelectedIndex].Value;
                }
            }
        }

        /// <summary>
        /// Reset the field value to default.
        /// </summary>
        internal override void Reset()
        {
            base.Reset();
            // Resets to the first option. Items must not be empty here, since indexing an empty
            // list throws. Has no effect while ReadOnly.
            this.SelectedItem = Items[0];
        }

        /// <summary>
        /// Save the field value.
        /// </summary>
        internal override void Save()
        {
            base.Save();
            if (this.LoadedField is PdfLoadedRadioButtonListField radioButton)
            {
                // A value not in Items, such as the initial empty string when nothing was
                // selected, skips writing both the index and the visibility.
                if (Items.IndexOf(this.SelectedItem) < 0)
                {
                    return;
                }

                // IndexOf returns the first match. With Items ["A", "B"] and "B" selected,
                // SelectedIndex becomes 1.
                radioButton.SelectedIndex = Items.IndexOf(this.SelectedItem);
                radioButton.Visibility = this.IsVisible ? PdfFormFieldVisibility.Visible : PdfFormFieldVisibility.Hidden;
            }
        }
        #endregion
    }
}
