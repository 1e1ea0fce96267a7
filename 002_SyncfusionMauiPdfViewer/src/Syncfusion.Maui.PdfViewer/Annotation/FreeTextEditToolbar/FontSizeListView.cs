/*
 * Shows a desktop dropdown of font sizes 10 through 16 for free-text annotations. Tapping an entry
 * writes that size to the selected free-text annotation. If none is selected but free-text mode is
 * active, it writes to the viewer's free-text settings instead. It then shows the size with a "px"
 * suffix on the toolbar's font size button and closes the overlay toolbar. Showing or hiding the
 * view tints or clears that button's background, and DisposeItem unhooks the handlers and drops
 * the list and viewer references.
 */
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.Themes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Describes about fontsizeListview.
    /// </summary>
    internal class FontSizeListView : ContentView, IThemeElement
    {
        #region Bindable Properties

        /// <summary>
        /// These are the default colors used until OnControlThemeChanged binds the properties to
        /// theme resource keys; the getters below cast the stored value straight to Color.
        /// </summary>
        private static readonly BindableProperty PageSizeListViewBackgroundColorProperty =
           BindableProperty.Create(nameof(PageSizeListViewBackgroundColor), typeof(Color), typeof(PageSizeListView),Color.FromArgb("#EEE8F4"));

        private static readonly BindableProperty PageSizeListViewTextColorProperty =
             BindableProperty.Create(nameof(PageSizeListViewTextColor), typeof(Color), typeof(PageSizeListView),Color.FromArgb("#49454F"));

        private static readonly BindableProperty PageSizeListViewHoverColorProperty =
            BindableProperty.Create(nameof(PageSizeListViewHoverColor), typeof(Color), typeof(PageSizeListView), Color.FromArgb("#141C1B1F"));

        private static readonly BindableProperty PageSizeListViewPressedColorProperty =
             BindableProperty.Create(nameof(PageSizeListViewPressedColor), typeof(Color), typeof(PageSizeListView), Color.FromArgb("#EADDFF"));


        #endregion

        #region Fields

        private Border? border;

        private SfListView? fontListView;

        /// <summary>
        /// This is reassigned each time the item template builds a row, so once the list renders it
        /// refers to the most recently created row label, not to a chosen size.
        /// </summary>
        internal Label IconLabel;

        /// <summary>
        /// Set in the constructor and cleared in DisposeItem; every handler reaches the toolbar and
        /// annotation state through it, hence the null-conditional access.
        /// </summary>
        SfPdfViewer? pdfViewer;

        /// <summary>
        /// Null until a tap reaches one of the two branches in SfListView_ItemTapped; after that it
        /// holds the last size written.
        /// </summary>
        internal double? SelectedFontSize;

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="FontSizeListView"/> class.
        /// </summary>
        /// <param name="pdfviewer"></param>
        public FontSizeListView(SfPdfViewer pdfviewer)
        {
            // Runs before InitializeComponent, which reads the color properties when building the
            // border and the list rows.
            ApplyDynamicStyles();

            pdfViewer = pdfviewer;

            InitializeComponent();

            if (fontListView != null)
            {
                // Each item's Icon text is both what the row displays and the key the tap handler
                // switches on, so these strings must match the cases there.
                fontListView.ItemsSource = new List<AnnotationButtonItem>
                {
                    new AnnotationButtonItem()
                    {
                        Icon = "10"
                    },

                    new AnnotationButtonItem()
                    {
                        Icon = "11"
                    },
                    new AnnotationButtonItem()
                    {
                        Icon = "12"

                    },
                      new AnnotationButtonItem()
                    {
                        Icon ="13",
                    },
                      new AnnotationButtonItem()
                    {
                        Icon = "14",

                    },
                       new AnnotationButtonItem()
                    {
                        Icon = "15"

                    },
                        new AnnotationButtonItem()
                    {
                        Icon = "16"

                    },
                };


            }

            // The border built in InitializeComponent, with the list inside it, becomes the view's
            // only content.
            this.Content = border;

            this.PropertyChanged += FontSizeListView_PropertyChanged;
        }


        #endregion
        private void FontSizeListView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only visibility changes matter here; all other property changes are ignored.
            if (e.PropertyName == nameof(FontSizeListView.IsVisible))
            {
                if (this.IsVisible)
                {
                    // The full null chain is needed because the desktop secondary toolbar or its
                    // font size button may be absent, in which case the tint is skipped.
                    if(pdfViewer!=null && pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop.FreeTextFontSizeButton != null)
                    pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop.FreeTextFontSizeButton.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                }
                else
                {
                    if (pdfViewer != null && pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop.FreeTextFontSizeButton != null)
                        pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop.FreeTextFontSizeButton.Background = Colors.Transparent;
                }
            }
        }

        #region private Methods

        /// <summary>
        /// Builds a fixed-size, rounded, shadowed border holding the list. Its height fits the
        /// seven rows exactly: 7 rows × ItemSize 40 = 280, plus 8 top and 8 bottom padding, gives
        /// the 296 HeightRequest. Row background and hover colors are read from the properties each
        /// time the template creates a row.
        /// </summary>
        private void InitializeComponent()
        {
            border = new Border()
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 88,
                HeightRequest = 296,
                Padding = new Thickness(0, 8, 0, 8),
                Background = PageSizeListViewBackgroundColor,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
                {
                    CornerRadius = new CornerRadius(4),
                },
                IsVisible = true,
                Shadow = new Microsoft.Maui.Controls.Shadow
                {
                    Brush = Colors.Black, // Shadow color
                    Offset = new Microsoft.Maui.Graphics.Point(0, 0), // Horizontal and vertical offset
                    Radius = 4, // Shadow blur radius
                    Opacity = 0.3f, // Shadow opacity
                },
            };

            fontListView = new SfListView()
            {
                ItemSize = 40
            };
            fontListView.ItemTapped += SfListView_ItemTapped;

            DataTemplate dataTemplate = new DataTemplate(() =>
            {
                var grid = new Grid();

                VisualStateManager.SetVisualStateGroups(grid, new VisualStateGroupList
                {
                    new VisualStateGroup
                    {
                        Name = "CommonStates",
                        States = {
                   new VisualState
                   {
                       Name = "Normal",
                       Setters = {
                                 new Setter
                                 {
                                     Property = BackgroundColorProperty,
                                     Value = PageSizeListViewBackgroundColor
                                 }
                                }
                   },
                   new VisualState
                   {
                       Name = "PointerOver",
                       Setters = {
                                 new Setter
                                 {
                                     Property = BackgroundColorProperty,
                                     Value = PageSizeListViewHoverColor
                                 }
                                }
                   }
               }
                    }
                });


                ColumnDefinition columnDefinition = new ColumnDefinition();
                grid.ColumnDefinitions.Add(columnDefinition);

                IconLabel = new Label
                {
                    FontSize = 16,
                    HeightRequest = 19,
                    TextColor = PageSizeListViewTextColor,
                    FontAutoScalingEnabled = false,
                    FontFamily = "Maui Material Assets",
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                IconLabel.SetBinding(Label.TextProperty, "Icon");
                grid.Children.Add(IconLabel);
                return grid;
            });

            fontListView.ItemTemplate = dataTemplate;

            border.Content = new VerticalStackLayout()
            {
                Spacing = 8,
                Children =
                {
                    fontListView,
                }
            };

        }

        /// <summary>
        /// A selected free-text annotation takes precedence over the annotation mode. If neither
        /// applies, nothing is changed, and the button label is refreshed from the previously
        /// stored size.
        /// </summary>
        private void SfListView_ItemTapped(object? sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
        {
            if (e.DataItem is AnnotationButtonItem item)
            {
                if (pdfViewer?.SelectedAnnotation is FreeTextAnnotation freeTextAnnotation)
                {
                    switch (item.Icon)
                    {
                        // For example, tapping "13" sets FontSize to 13, SelectedFontSize becomes
                        // 13, and the button reads "13px". An Icon that matches no case leaves
                        // FontSize unchanged, but that value is still copied into
                        // SelectedFontSize.
                        case "10":
                            freeTextAnnotation.FontSize = 10;
                            break;
                        case "11":
                            freeTextAnnotation.FontSize = 11;
                            break;
                        case "12":
                            freeTextAnnotation.FontSize = 12;
                            break;
                        case "13":
                            freeTextAnnotation.FontSize = 13;
                            break;
                        case "14":
                            freeTextAnnotation.FontSize = 14;
                            break;
                        case "15":
                            freeTextAnnotation.FontSize = 15;
                            break;
                        case "16":
                            freeTextAnnotation.FontSize = 16;
                            break;
                    }
                    SelectedFontSize = freeTextAnnotation.FontSize;
                }
                else if (pdfViewer?.AnnotationMode == AnnotationMode.FreeText)
                {
                    // The same mapping applies here, but it writes to the viewer's free-text
                    // annotation settings rather than to an existing annotation.
                    switch (item.Icon)
                    {
                        case "10":
                            pdfViewer.AnnotationSettings.FreeText.FontSize = 10;
                            break;
                        case "11":
                            pdfViewer.AnnotationSettings.FreeText.FontSize = 11;
                            break;
                        case "12":
                            pdfViewer.AnnotationSettings.FreeText.FontSize = 12;
                            break;
                        case "13":
                            pdfViewer.AnnotationSettings.FreeText.FontSize = 13;
                            break;
                        case "14":
                            pdfViewer.AnnotationSettings.FreeText.FontSize = 14;
                            break;
                        case "15":
                            pdfViewer.AnnotationSettings.FreeText.FontSize = 15;
                            break;
                        case "16":
                            pdfViewer.AnnotationSettings.FreeText.FontSize = 16;
                            break;
                    }
                    SelectedFontSize = pdfViewer.AnnotationSettings.FreeText.FontSize;

                }
               if(pdfViewer?.FreeTextSecondaryAnnotationToolbarViewDesktop?.FreeTextFontSizeButton is ToolbarIconWithDropdownforZoomPercentage toolbarIcon)
                    {
                        // A null SelectedFontSize formats as an empty string, so in that case the
                        // label reads just "px".
                        toolbarIcon.TextLabel.Text = SelectedFontSize.ToString()+"px";
                    }
                
            }
            // Runs for every tap, including taps whose item is not an AnnotationButtonItem, so the
            // dropdown closes after any tap.
            pdfViewer?.CloseOverlayToolbar();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// The border is emptied first, and both handlers are removed so the view stops reacting to
        /// visibility changes and taps.
        /// </summary>
        internal void DisposeItem()
        {
            if (border != null)
            {
                border.Content = null;
                border = null;
            }

            this.PropertyChanged -= FontSizeListView_PropertyChanged;
            
            if (fontListView != null)
            {
                fontListView.ItemTapped -= SfListView_ItemTapped;

                if (fontListView.DataSource != null)
                {
                    for (int i = fontListView.DataSource.DisplayItems.Count, j = 0; j < i; j++)
                    {
                        object? item = fontListView.DataSource.DisplayItems[j];
                        item = null;
                    }
                }

                // Clears the list, then detaches its source and template so no rows are rebuilt
                // from them.
                fontListView.Clear();
                fontListView.ItemsSource = null;
                fontListView.ItemTemplate = null;
                fontListView = null;
            }
            // The null-forgiving operator lets this non-nullable field be cleared.
            IconLabel = null!;

            pdfViewer = null;
        }

        /// <summary>
        /// Clears the list's selection so that no row stays marked as selected.
        /// </summary>
        internal void DisappearHighlight()
        {
            if (fontListView != null)
                fontListView.SelectedItem = null;

        }

        internal Color PageSizeListViewBackgroundColor
        {
            get { return (Color)GetValue(PageSizeListViewBackgroundColorProperty); }
            set { SetValue(PageSizeListViewBackgroundColorProperty, value); }
        }

        internal Color PageSizeListViewTextColor
        {
            get { return (Color)GetValue(PageSizeListViewTextColorProperty); }
            set { SetValue(PageSizeListViewTextColorProperty, value); }
        }

        internal Color PageSizeListViewHoverColor
        {
            get { return (Color)GetValue(PageSizeListViewHoverColorProperty); }
            set { SetValue(PageSizeListViewHoverColorProperty, value); }
        }

        internal Color PageSizeListViewPressedColor
        {
            get { return (Color)GetValue(PageSizeListViewPressedColorProperty); }
            set { SetValue(PageSizeListViewPressedColorProperty, value); }
        }


        #endregion


        #region Theme
        void ApplyDynamicStyles()
        {
            Syncfusion.Maui.Themes.ThemeElement.InitializeThemeResources(this, "SfPdfViewerTheme");
        }

        /// <summary>
        /// Binds each color property to a named theme resource, so the value follows that resource
        /// whenever the theme changes.
        /// </summary>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            this.SetDynamicResource(PageSizeListViewBackgroundColorProperty, "SfPdfViewerShapeListViewBackgroundColor");
            this.SetDynamicResource(PageSizeListViewTextColorProperty, "SfPdfViewerShapeListViewTextColor");
            this.SetDynamicResource(PageSizeListViewHoverColorProperty, "SfPdfViewerShapeListViewItemMouseHoverColor");
            this.SetDynamicResource(PageSizeListViewPressedColorProperty, "SfPdfViewerShapeListViewItemPressedColor");
        }

        /// <summary>
        /// Required by IThemeElement; this view has nothing to update on common theme changes.
        /// </summary>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }
        #endregion
    }
}
