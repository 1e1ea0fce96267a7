namespace Syncfusion.Maui.PdfViewer
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;

    using Syncfusion.Pdf.Parsing;
    using Syncfusion.Pdf.Interactive;
    using Syncfusion.Maui.Core.Internals;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// Represents a class for list box form field.
    /// </summary>
    public class ListBoxFormField : FormField
    {
        #region Fields

        /// <summary>
        /// Gets or sets a value indicates the value of selected items in list box.
        /// </summary>
        private ObservableCollection<string> selectedItems;

        /// <summary>
        /// Holds the old selected items.
        /// </summary>
        private ObservableCollection<string> oldSelectedItems;
        
        #endregion

        #region Internal Events

        /// <summary>
        /// Occurs when a key is pressed.
        /// </summary>
        internal event EventHandler<KeyEventArgs>? KeyDown;

        /// <summary>
        /// Occurs when a key is released.
        /// </summary>
        internal event EventHandler<KeyEventArgs>? KeyUp;

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicates the list of items to be populated in list box.
        /// </summary>
        public List<string> Items { get; }

        /// <summary>
        /// Gets or sets a value indicates whether list box form field is in edit state or not.
        /// </summary>
        internal bool IsInEditMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicates the value of selected items in list box.
        /// </summary>
        public ObservableCollection<string> SelectedItems
        {
            get
            {
                return this.selectedItems;
            }

            set
            {
                // Assignment is ignored while ReadOnly or when the same instance is given. The
                // current items are copied first, so the event reports what was selected before.
                if (this.selectedItems != value && !ReadOnly)
                {
                    this.oldSelectedItems = new ObservableCollection<string>(this.selectedItems);
                    this.selectedItems = value;
                    // The new collection is hooked so that later in-place edits also raise
                    // PropertyChanged.
                    this.selectedItems.CollectionChanged += this.SelectedItems_CollectionChanged;
                    this.OnPropertyChanged(nameof(this.SelectedItems), this.oldSelectedItems, this.selectedItems);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicates whether multiple selection is needed or not.
        /// </summary>
        internal bool IsMultiSelect { get; set; }

        #endregion

        #region Constructor & Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ListBoxFormField"/> class.
        /// </summary>
        /// <param name="loadedListBox">Specifies the loaded list box form field.</param>
        /// <param name="pageIndex">Specifies the page index of the list box form field.</param>
        internal ListBoxFormField(PdfLoadedListBoxField loadedListBox, int pageIndex)
            : base(loadedListBox, pageIndex)
        {
            this.selectedItems = new ObservableCollection<string>();
            this.oldSelectedItems = new ObservableCollection<string>();
            // Subscribed before the initial selection is added below. Each of those Adds runs the
            // handler, which leaves oldSelectedItems equal to the loaded selection.
            this.SelectedItems.CollectionChanged += this.SelectedItems_CollectionChanged;

            // To handle a field that has no widget items.
            if (loadedListBox.Items.Count == 0)
            {
                // When there are no widget items, a single widget is built from the field's own
                // bounds and the page index passed in.
                RectF bounds = new(loadedListBox.Bounds.X, loadedListBox.Bounds.Y, loadedListBox.Bounds.Width, loadedListBox.Bounds.Height);
                // Bounds are mapped through the page rotation so the widget lines up with the page
                // as displayed.
                bounds = (RectF)ConversionUtil.AdjustForRotation(loadedListBox.Page.Size.Width, loadedListBox.Page.Size.Height, loadedListBox.Page.Rotation, bounds);
                FormWidget formWidget = new(this, bounds, pageIndex);
                formWidget.BackColor = new Color(loadedListBox.BackColor.R, loadedListBox.BackColor.G, loadedListBox.BackColor.B, loadedListBox.BackColor.A);
                formWidget.BorderColor = new Color(loadedListBox.BorderColor.R, loadedListBox.BorderColor.G, loadedListBox.BorderColor.B, loadedListBox.BorderColor.A);
                formWidget.ForeColor = new Color(loadedListBox.ForeColor.R, loadedListBox.ForeColor.G, loadedListBox.ForeColor.B, loadedListBox.ForeColor.A);
                formWidget.BorderWidth = loadedListBox.BorderWidth;
                this.FormWidgets.Add(formWidget);
            }
            else
            {
                foreach (PdfLoadedListFieldItem listBoxItem in loadedListBox.Items)
                {
                    RectF bounds = new(listBoxItem.Bounds.X, listBoxItem.Bounds.Y, listBoxItem.Bounds.Width, listBoxItem.Bounds.Height);
                    bounds = (RectF)ConversionUtil.AdjustForRotation(listBoxItem.Page.Size.Width, listBoxItem.Page.Size.Height, listBoxItem.Page.Rotation, bounds);
                    // Each item keeps its own page index, so the widgets of one field may lie on
                    // different pages. Colors come from the field, border width from the item.
                    FormWidget formWidget = new(this, bounds, listBoxItem.PageIndex);
                    formWidget.BackColor = new Color(loadedListBox.BackColor.R, loadedListBox.BackColor.G, loadedListBox.BackColor.B, loadedListBox.BackColor.A);
                    formWidget.BorderColor = new Color(loadedListBox.BorderColor.R, loadedListBox.BorderColor.G, loadedListBox.BorderColor.B, loadedListBox.BorderColor.A);
                    formWidget.ForeColor = new Color(loadedListBox.ForeColor.R, loadedListBox.ForeColor.G, loadedListBox.ForeColor.B, loadedListBox.ForeColor.A);
                    formWidget.BorderWidth = listBoxItem.BorderWidth;
                    this.FormWidgets.Add(formWidget);
                }
            }

            this.IsMultiSelect = loadedListBox.MultiSelect;
            this.Items = new List<string>();
            // Items holds the display text of every option, in PDF order.
            for (int i = 0; i < loadedListBox.Values.Count; i++)
                this.Items.Add(loadedListBox.Values[i].Text);
            if (loadedListBox.SelectedItem.Count > 0)
            {
                // Takes one entry of SelectedItem for each selected index.
                for (int i = 0; i < loadedListBox.SelectedIndex.Length; i++)
                    this.selectedItems.Add(loadedListBox.SelectedItem[i].Text);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Raises when selected values are changed.
        /// </summary>
        /// <param name="sender">Specifies the sender.</param>
        /// <param name="e">Specifies the event arguments.</param>
        private void SelectedItems_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Clear raises a Reset notification with neither OldItems nor NewItems, so it raises
            // nothing here, while each Add or Remove raises one PropertyChanged. While ReadOnly
            // the collection still changes, but nothing is raised and the snapshot is not
            // refreshed.
            if (!this.ReadOnly && (e.OldItems != null || e.NewItems != null))
            {
                this.OnPropertyChanged(nameof(this.SelectedItems), this.oldSelectedItems, this.SelectedItems);
                // The snapshot is taken after raising, so the next event's old value is the state
                // just before that change.
                this.oldSelectedItems = new ObservableCollection<string>(this.SelectedItems);
            }
        }

        /// <summary>
        /// Updates imported value.
        /// </summary>
        internal override void UpdateImportedValue()
        {
            base.UpdateImportedValue();
            if (this.LoadedField is PdfLoadedListBoxField listBox)
            {
                // An imported field with no selection leaves the current selection untouched.
                if (listBox.SelectedItem.Count > 0)
                {
                    // Clearing and adding in place raises one PropertyChanged per added item,
                    // instead of replacing the collection.
                    this.SelectedItems.Clear();
                    for (int i = 0; i < listBox.SelectedIndex.Length; i++)
                        this.SelectedItems.Add(listBox.SelectedItem[i].Text);
                }
            }
        }

        /// <summary>
        /// Reset the field value to default.
        /// </summary>
        internal override void Reset()
        {
            base.Reset();
            // The default is the first option, or no selection when the list is empty. It goes
            // through the setter, so it has no effect while ReadOnly.
            this.SelectedItems = this.Items.Count > 0 ? new ObservableCollection<string>() { this.Items[0] } : new ObservableCollection<string>();
        }

        /// <summary>
        /// Save the field value.
        /// </summary>
        internal override void Save()
        {
            base.Save();
            if (this.LoadedField is PdfLoadedListBoxField listBox)
            {
                // The selection is written as text values, in the order it is held.
                listBox.SelectedValue = this.SelectedItems.ToArray();
                // IsVisible defaults to false, so a field whose visibility was never set is saved
                // as Hidden.
                listBox.Visibility = this.IsVisible ? PdfFormFieldVisibility.Visible : PdfFormFieldVisibility.Hidden;
            }
        }

        /// <summary>
        /// Raises raise key down event.
        /// </summary>
        /// <param name="args">Specifies the event args.</param>
        internal void OnKeyDown(KeyEventArgs args)
        {
            this.KeyDown?.Invoke(this, args);
        }

        /// <summary>
        /// Raises raise key up event.
        /// </summary>
        /// <param name="args">Specifies the event args.</param>
        internal void OnKeyUp(KeyEventArgs args)
        {
            this.KeyUp?.Invoke(this, args);
        }

        #endregion
    }
}
