namespace Syncfusion.Maui.PdfViewer
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    using Syncfusion.Pdf.Parsing;
    using Syncfusion.Pdf.Interactive;

    /// <summary>
    /// Represents the common class for the AcroForm field.
    /// </summary>
    public class FormField : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Gets or sets a value indicating whether field is read only or not.
        /// </summary>
        private bool readOnly = false;

        /// <summary>
        /// Gets or sets a customdata value of field.
        /// </summary>
        private string customData;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when a property value of the field changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Internal Events

        /// <summary>
        /// Occurs when the form field focus is changed.
        /// </summary>
        internal event EventHandler<FormFieldFocusChangedEvenArgs>? FormFieldFocusChanged;


        #endregion

        #region Constructor & Destructor


        /// <summary>
        /// Initializes a new instance of the <see cref="FormField"/> class.
        /// </summary>
        /// <param name="loadedField">The loaded field.</param>
        /// <param name="pageIndex">The pageIndex of the loaded field.</param>
        internal FormField(PdfLoadedField loadedField, int pageIndex)
        {
            // Name, required state and read-only state are copied from the PDF field once, when
            // the field is built.
            this.Name = loadedField.Name;
            // PageNumber is 1-based while pageIndex is 0-based, so index 0 becomes page 1.
            this.PageNumber = pageIndex + 1;
            this.IsRequired = loadedField.Required;
            // Written to the backing field rather than the ReadOnly property, so no
            // PropertyChanged is raised while the field is being built.
            this.readOnly = loadedField.ReadOnly;
            // Kept so that Save and UpdateImportedValue read from and write back to the same PDF
            // field. Both dereference it without a null check.
            this.LoadedField = loadedField;
            // Starts empty. Derived constructors add the widgets that draw this field.
            this.FormWidgets = new List<FormWidget>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a Name of the field.
        /// </summary>
        public string? Name { get; }

        /// <summary>
        /// Gets the PageNumber of the field.
        /// </summary>
        public int PageNumber { get; }

        /// <summary>
        /// Gets or sets a CustomData of the field.
        /// </summary>
        public string? CustomData
        {
            get
            {
                return this.customData;
            }

            set
            {
                if (this.customData != value)
                {
                    this.customData = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether field is read only or not.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }

            set
            {
                // Raises PropertyChanged only on an actual change, and the event carries the
                // previous and new values.
                if (this.readOnly != value)
                {
                    bool oldValue = this.readOnly;
                    this.readOnly = value;
                    this.OnPropertyChanged(nameof(this.ReadOnly), oldValue, this.readOnly);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether form field need to be flatten on save or not.
        /// </summary>
        public bool FlattenOnSave {get; set;} 

        /// <summary>
        /// Gets or sets a value indicating whether field is required or not.
        /// </summary>
        internal bool IsRequired { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether field is visible or not.
        /// </summary>
        internal bool IsVisible { get; set; }

        /// <summary>
        /// Gets or sets a list of FormWidget.
        /// </summary>
        internal List<FormWidget> FormWidgets { get; set; }

        /// <summary>
        /// Gets or sets a loaded field.
        /// </summary>
        internal PdfLoadedField? LoadedField { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reset the field value to default.
        /// </summary>
        internal virtual void Reset()
        {
        }

        /// <summary>
        /// Updates imported value.
        /// </summary>
        internal virtual void UpdateImportedValue()
        {
            // CustomData is replaced only when the PDF dictionary carries the key. Otherwise the
            // current value is kept.
            if (this.LoadedField!.Dictionary.ContainsKey("CustomData"))
            {
                this.CustomData = this.LoadedField.GetValue("CustomData");
            }
        }

        /// <summary>
        /// Save the form field.
        /// </summary>
        internal virtual void Save()
        {
            // Pushes the viewer-side values back into the PDF field. CustomData is written on
            // every save, whatever its value.
            this.LoadedField!.ReadOnly = this.ReadOnly;
            this.LoadedField.SetValue("CustomData", this.CustomData);
        }

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">Gets old value of the property.</param>
        /// <param name="newValue">Gets new value of the property.</param>
        internal void OnPropertyChanged(string propertyName, object? oldValue = null, object? newValue = null)
        {
            // Subscribers receive FormFieldPropertyChangedEventArgs and can cast to it to read the
            // old and new values. Both are null when the caller omits them.
            var args = new FormFieldPropertyChangedEventArgs(propertyName, oldValue, newValue);
            PropertyChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Raises <see cref="FormFieldFocusChanged"/> event.
        /// </summary>
        /// <param name="hasFocus">Gets has focus value.</param>
        internal void OnFocusChanged(bool hasFocus)
        {
            // The args carry this field and whether it gained (true) or lost (false) focus.
            FormFieldFocusChanged?.Invoke(this, new FormFieldFocusChangedEvenArgs(this, hasFocus));
        }

        #endregion
    }
}
