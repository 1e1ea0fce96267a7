using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Microsoft.Maui.Controls.Shapes;
#if ANDROID
using Android.Content.Res;
using Android.Graphics.Drawables;
using JavaObject = Java.Lang.Object;
#endif
#if WINDOWS
using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;
#else
using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;        
#endif
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Platform;
using PdfDocument = Syncfusion.Pdf.Parsing.PdfLoadedDocument;
using PdfPage = Syncfusion.Pdf.PdfPage;
using Syncfusion.Maui.Core.Internals;
using Microsoft.Maui.Platform;
using Microsoft.Maui;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Sliders;
using Syncfusion.Maui.Core.Themes;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Themes;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.ListView.Helpers;
using static Syncfusion.Maui.PdfViewer.AnnotationSettings;

namespace Syncfusion.Maui.PdfViewer
{
	public partial class SfPdfViewer : SfView, ITouchListener,IThemeElement
	{
        private void SfPdfViewer_HandlerChanged(object sender, EventArgs e)
        {
            if (this.Handler == null)
            {
                for (int i = 0; i < this.Children.Count; i++)
                {
                    if (this.Children[i] is View view)
                    {
                        this.Children.Remove(view);
                    }
                }
                if (this.annotationsLoader != null)
                {
                    this.annotationsLoader.PanModeChangeRequested -= this.AnnotationsLoader_PanModeChangeRequested;
                    this.annotationsLoader.AnnotationSelected -= this.AnnotationsLoader_AnnotationSelected;
                    this.annotationsLoader.AnnotationAdded -= this.AnnotationsLoader_AnnotationAdded;
                    this.annotationsLoader.AnnotationPropertyChanged -= this.AnnotationsLoader_AnnotationPropertyChanged;
                    this.annotationsLoader.FormFieldPropertyChanged -= this.AnnotationsLoader_FormFieldPropertyChanged;
                    this.annotationsLoader.InkErased -= this.AnnotationsLoader_InkErased;
                    this.annotationsLoader.AnnotationPropertyChanging -= this.AnnotationsLoader_AnnotationPropertyChanging;
                    this.annotationsLoader.FormFieldFocusChanged -= this.AnnotationsLoader_FormFieldFocusChanged;
                    this.annotationsLoader.AnnotationDeselected -= this.AnnotationsLoader_AnnotationDeselected;
                    this.annotationsLoader.PageTapped -= this.AnnotationsLoader_PageTapped;
                    this.annotationsLoader.PageTappedToAddSignature -= this.AnnotationsLoader_PageTappedToAddSignature;
                    this.annotationsLoader.InkSessionEnded -= this.AnnotationsLoader_InkSessionEnded;
                    if (this.m_documentManager != null)
                    {
                        this.annotationsLoader.LinkTapped -= this.AnnotationsLoader_LinkTapped;
                        this.annotationsLoader.FormFieldTapped -= this.AnnotationsLoader_FormFieldTapped;
                        this.annotationsLoader.StickyNoteDoubleTapped -= this.AnnotationsLoader_StickyNoteDoubleTapped;
                        this.annotationsLoader.StickyNoteSelected -= this.AnnotationsLoader_StickyNoteSelected;
                        this.annotationsLoader.StickyNotePointerEntered -= this.AnnotationsLoader_StickyNotePointerEntered;
                        this.annotationsLoader.StickyNotePointerExited -= this.AnnotationsLoader_StickyNotePointerExited;
                        this.annotationsLoader.AnnotationContainerTapped -= AnnotationsLoader_AnnotationContainerTapped;
                    }
                    this.annotationsLoader.Dispose();
                    this.annotationsLoader = null;
                }

                m_viewportManager = null;
                m_documentManager?.Dispose();
                m_documentManager = null;

                DocumentView?.Dispose();
                DocumentView = null;
                this.SinglePageViewContainer?.Dispose();
                this.SinglePageViewContainer = null;
                if (m_textInfoManager != null)
                {
                    m_textInfoManager.Unload();
                    m_textInfoManager = null;
                }
                if (this.ScrollView != null)
                {
                    this.ScrollView.Loaded -= this.OnScrollViewLoaded;
                    this.ScrollView.SizeChanged -= this.OnScrollViewSizeChanged;
                    if (this.ScrollView.PresentedContent != null)
                    {
                        this.ScrollView.PresentedContent.Tapped -= this.OnScrollViewTapped;
                    }

                    this.ScrollView.ZoomChangingCompleted -= this.OnZoomChangingCompleted;
                    this.ScrollView.PropertyChanged -= this.OnScrollViewPropertyChanged;
                    if (this.ScrollView.m_panZoomListener != null) ScrollView.m_panZoomListener.OnTouch -= M_panZoomListener_OnTouch;
                    ScrollView?.Unload();
                    ScrollView?.Dispose();
                }
                if (this.m_keyboardGestureManager != null) m_keyboardGestureManager = null;

                if (LoadingIndicator != null)
                {
                    this.Children.Remove(LoadingIndicator);
                    LoadingIndicator = null;
                }
                TopToolbarMobile?.DisposeItem();
                BottomToolbarViewMobile?.DisposeItem();
                HighlightEditToolbarViewMobile?.DisposeItem();
                UnderlineEditToolbarViewMobile?.DisposeItem();
                StrikeOutEditToolbarViewMobile?.DisposeItem();
                SquigglyEditToolbarViewMobile?.DisposeItem();
                ShapeAnnotationsToolbarViewMobile?.DisposeItem();
                StickyNoteIconsViewMobile?.DisposeItem();
                this.TextMarkupToolbarViewMobile?.DisposeItem();
                LineEditToolbarViewMobile?.DisposeItem();
                ArrowEditToolbarViewMobile?.DisposeItem();
                RectangleEditToolbarViewMobile?.DisposeItem();
                CircleEditToolbarViewMobile?.DisposeItem();
                PolygonEditToolbarViewMobile?.DisposeItem();
                PolylineEditToolbarViewMobile?.DisposeItem();
                FreeTextEditToolbarViewMobile?.DisposeItem();
                InkEditToolbarViewMobile?.DisposeItem();
                EraserEditToolbarViewMobile?.DisposeItem();
                StickyNoteEditToolbarViewMobile?.DisposeItem();
                StampEditToolbarViewMobile?.DisposeItem();
                TopToolbarDesktop?.DisposeItem();
                this.AnnotationsToolbarViewDesktop?.DisposeItem();
                this.ShapeAnnotationsToolbarViewDesktop?.DisposeItem();
                this.FreeTextSecondaryAnnotationToolbarViewDesktop?.DisposeItem();
                this.InkSecondaryAnnotationToolbarViewDesktop?.DisposeItem();
                this.EraserSecondaryAnnotationToolbarViewDesktop?.DisposeItem();
                this.LineSecondaryAnnotationToolbarViewDesktop?.DisposeItem();
                this.ArrowSecondaryAnnotationToolbarViewDesktop?.DisposeItem();
                this.RectangleSecondaryAnnotationToolbarViewDesktop?.DisposeItem();
                this.CircleSecondaryAnnotationToolbarViewDesktop?.DisposeItem();
                this.PolygonSecondaryAnnotationToolbarViewDesktop?.DisposeItem();
                this.PolylineSecondaryAnnotationToolbarViewDesktop?.DisposeItem();
                this.HighlightAnnotationToolbarViewDesktop?.DisposeItem();
                this.StrikeOutAnnotationToolbarViewDesktop?.DisposeItem();
                this.UnderlineAnnotationToolbarViewDesktop?.DisposeItem();
                this.SquigglyAnnotationToolbarViewDesktop?.DisposeItem();
                this.StickyNoteSecondaryAnnotationToolbarViewDesktop?.DisposeItem();
                this.StampAnnotationToolbarViewDesktop?.DisposeItem();
                this.TextMarkupToolbarViewDesktop?.DisposeItem();
                this.TopToolbarGridViewMobile?.Children.Clear();
                this.TopToolbarGridViewMobile?.Clear();
                this.BottomToolbarGridViewMobile?.Children.Clear();
                this.BottomToolbarGridViewMobile?.Clear();
                ScrollableIndicatorEnd?.Children.Clear();
                ScrollableIndicatorEnd?.Clear();
                ScrollableIndicatorStart?.Children.Clear();
                ScrollableIndicatorStart?.Clear();
                ScrollViewGridMobile?.Children.Clear();
                ScrollViewGridMobile?.Clear();
                ScrollView = null;
                this.ToolbarGridView?.Children.Remove(this.TopToolbarGridViewMobile);
                this.ToolbarGridView?.Children.Remove(this.BottomToolbarGridViewMobile);
                this.ToolbarGridView?.Children.Remove(this.ScrollViewGridMobile);
                this.ToolbarGridView?.Children.Remove(this.ScrollableIndicatorEnd);
                this.ToolbarGridView?.Children.Remove(this.ScrollableIndicatorStart);
                if (this.HighlightEditToolbarViewMobile != null) {
                    this.HighlightEditToolbarViewMobile = null;
                }
                this.UnderlineEditToolbarViewMobile = null;
                this.StrikeOutEditToolbarViewMobile = null;
                this.SquigglyEditToolbarViewMobile = null;
                this.ShapeAnnotationsToolbarViewMobile = null;
                this.StickyNoteIconsViewMobile = null;
                this.TextMarkupToolbarViewMobile = null;
                this.LineEditToolbarViewMobile = null;
                this.ArrowEditToolbarViewMobile = null;
                this.RectangleEditToolbarViewMobile = null;
                this.CircleEditToolbarViewMobile = null;
                this.PolygonEditToolbarViewMobile = null;
                this.PolylineEditToolbarViewMobile = null;
                this.FreeTextEditToolbarViewMobile = null;
                this.InkEditToolbarViewMobile = null;
                this.EraserEditToolbarViewMobile = null;
                this.StickyNoteEditToolbarViewMobile = null;
                this.StampEditToolbarViewMobile = null;
                this.ShapeAnnotationListView?.DisposeItem();
                this.ShapeAnnotationListView = null;
                this.FontSizeListView?.DisposeItem();
                this.FontSizeListView = null;
                this.PageSizeListView?.DisposeItem();
                this.PageSizeListView = null;
                this.TextMarkupAnnotationListView?.DisposeItem();
                this.TextMarkupAnnotationListView = null;
                if (signatureViewOverlay != null)
                {
                    signatureViewOverlay.CloseRequested -= this.SignatureViewOverlay_CloseRequested;
                    signatureViewOverlay.SignatureCreated -= this.SignatureViewOverlay_SignatureCreated;
                    signatureViewOverlay.IntegratedSignatureViewAppearning -= this.SignatureViewOverlay_SignatureDialogModalViewAppearning;
                    signatureViewOverlay.DisposeItem();
                }
                this.signatureViewOverlay = null;
                this.StandardStampListView?.DisposeItem();
                this.StandardStampListView = null;
                this.CustomStampListView?.DisposeItem();
                this.CustomStampListView = null;
                this.StampContextMenu?.DisposeItem();
                this.StampContextMenu = null;
                this.OutlineView?.DisposeItem();
                this.OutlineView = null;
                this.PrimaryToolbarGridViewDesktop = null;
                this.TopToolbarDesktop = null;
                this.SecondaryToolbarGridViewDesktop = null;
                this.AnnotationsToolbarViewDesktop = null;
                this.ScrollViewGridDesktop = null;
                this.MoreOptionToolbarLayoutViewDesktop = null;
                this.ShapeAnnotationsToolbarViewDesktop = null;
                this.FreeTextSecondaryAnnotationToolbarViewDesktop = null;
                this.InkSecondaryAnnotationToolbarViewDesktop = null;
                this.EraserSecondaryAnnotationToolbarViewDesktop = null;
                this.LineSecondaryAnnotationToolbarViewDesktop = null;
                this.ArrowSecondaryAnnotationToolbarViewDesktop = null;
                this.RectangleSecondaryAnnotationToolbarViewDesktop = null;
                this.CircleSecondaryAnnotationToolbarViewDesktop = null;
                this.PolygonSecondaryAnnotationToolbarViewDesktop = null;
                this.PolylineSecondaryAnnotationToolbarViewDesktop = null;
                this.HighlightAnnotationToolbarViewDesktop = null;
                this.StrikeOutAnnotationToolbarViewDesktop = null;
                this.UnderlineAnnotationToolbarViewDesktop = null;
                this.SquigglyAnnotationToolbarViewDesktop = null;
                this.StickyNoteSecondaryAnnotationToolbarViewDesktop = null;
                this.StampAnnotationToolbarViewDesktop = null;
                this.TextMarkupToolbarViewDesktop = null;
                this.ScrollViewGridMobile = null;
                this.BottomToolbarGridViewMobile = null;
                this.TopToolbarGridViewMobile = null;
                this.ScrollableIndicatorEnd = null;
                this.ScrollableIndicatorStart = null;
                this.TopToolbarMobile = null;
                this.BottomToolbarViewMobile = null;
                this.ToolbarGridView = null;
                this.m_documentManager = null;
                this.Children.Clear();
                this.Clear();

            }
        }

        /// <summary>
        /// Initializes the Pdf viewer control.
        /// </summary>
        private void InitializeComponent()
        {
            ApplyDynamicStyles();

            this.BackgroundColor = ControlBackgroundColor;
            this.AddScrollView();
            this.PropertyChanged += this.OnPdfViewerPropertyChanged;
            this.SizeChanged += this.SfPdfViewer_SizeChanged;
            this.m_keyboardGestureManager = new KeyboardGestureManager(this);
            ToolbarGridView = new Grid();
            ToolbarGridView.RowDefinitions.Add(new RowDefinition { Height = 56 });
            ToolbarGridView.RowDefinitions.Add(new RowDefinition { Height = 0 });
            ToolbarGridView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            InitializeDesktopToolbarLayout();
            InitializeAnnotationToolbarViewDesktop();
            this.AddLoadingIndicator();
            this.InitializeCommands();
            this.AnnotationSettings.Ink.PropertyChanged += this.InkSettings_PropertyChanged;
            this.AnnotationSettings.InkEraser.PropertyChanged += this.InkEraserSettings_PropertyChanged;

            this.CreateToast();
        }
        private void SfPdfViewer_SizeChanged(object? sender, EventArgs e)
        {
            if (this.CustomStampListView != null && this.CustomStampListView.IsVisible)
            {
                if (CustomStampListView.HeightRequest < this.Bounds.Height / 1.5 || (CustomStampListView?.Content is SfListView stampListView ? (SfListViewHelper.GetVisualContainer(stampListView) as VisualElement)?.Bounds.Height : null) > this.Bounds.Height / 1.5)
                {
                    CustomStampListView!.HeightRequest = this.Bounds.Height / 1.5;
                }
            }
            if (this.StandardStampListView != null && this.StandardStampListView.IsVisible)
            {
                this.StandardStampListView.HeightRequest = this.Bounds.Height / 1.5;
            }
        }
        void ApplyDynamicStyles()
        {
            ThemeElement.InitializeThemeResources(this, "SfPdfViewerTheme");
        }
        void InitializeDesktopToolbarLayout()
        {
            PrimaryToolbarGridViewDesktop = new Grid();
            TopToolbarDesktop = new PrimaryToolbarViewDesktop(this);
            Toolbars?.Add(TopToolbarDesktop);
            Grid.SetRow(PrimaryToolbarGridViewDesktop, 0);
            TopToolbarDesktop.IsAddedInView = true;
            var boxView = new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = ToolbarBorderColor,
                VerticalOptions = LayoutOptions.End,
                ZIndex = 1
            };
            PrimaryToolbarGridViewDesktop.Children.Add(TopToolbarDesktop.ScrollableToolbar);
            PrimaryToolbarGridViewDesktop.Children.Add(boxView);
            ToolbarGridView?.Children.Add(PrimaryToolbarGridViewDesktop);

            ScrollViewGridDesktop = new ScrollableViewContainer();

            Grid.SetRow(ScrollViewGridDesktop, 2);
            if (this.ScrollView != null) ScrollViewGridDesktop.Children.Add(this.ScrollView);
            ToolbarGridView?.Children.Add(ScrollViewGridDesktop);
            if (ToolbarGridView != null) this.Children.Add(ToolbarGridView);
        }

        internal void RenderToolbarView(Toolbar pdfViewerToolbar, bool IsVisible)
        {

          
                if ((pdfViewerToolbar != null && !pdfViewerToolbar.IsVisible) || !ShowToolbars)
                {
                    return;
                }
                if (previousToolbar != null)
                {
                    previousToolbar.IsVisible = false;
                }
                if (pdfViewerToolbar != null && SecondaryToolbarGridViewDesktop != null && AnnotationsToolbarViewDesktop != null && !pdfViewerToolbar.IsAddedInView)
                {
                    pdfViewerToolbar.IsAddedInView = true;
                    SecondaryToolbarGridViewDesktop.IsVisible = true;
                    if (AnnotationsToolbarViewDesktop.ScrollableToolbar != null) AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible = true;
                    if (ToolbarGridView?.RowDefinitions[1] != null && ToolbarGridView.RowDefinitions[1].Height.Value == 0) ToolbarGridView.RowDefinitions[1].Height = new GridLength(56);
                    SecondaryToolbarGridViewDesktop?.Children.Add(pdfViewerToolbar.ScrollableToolbar);
                }
                else if (pdfViewerToolbar != null && SecondaryToolbarGridViewDesktop != null && AnnotationsToolbarViewDesktop != null)
                {
                    SecondaryToolbarGridViewDesktop.IsVisible = true;
                    if (AnnotationsToolbarViewDesktop.ScrollableToolbar != null) AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible = true;
                    if (ToolbarGridView?.RowDefinitions[1] != null && ToolbarGridView.RowDefinitions[1].Height.Value == 0) ToolbarGridView.RowDefinitions[1].Height = new GridLength(56);
                    if (pdfViewerToolbar.ScrollableToolbar != null) pdfViewerToolbar.ScrollableToolbar.IsVisible = IsVisible;
                }

                if (SelectedAnnotation != null)
                {
                    if (SelectedAnnotation is StampAnnotation)
                    {
                        var border = pdfViewerToolbar?.ScrollableToolbar?.Items?.FirstOrDefault(i => i.Name == "ColorPickerSeparator")?.View;
                        if (border != null)
                        {
                            border.IsVisible = true;
                        }
                        if (AnnotationsToolbarViewDesktop != null)
                        {
                            var colorPickerOption = pdfViewerToolbar?.ScrollableToolbar?.Items?.FirstOrDefault(i => i.Name == AnnotationsToolbarViewDesktop.ColorPickerText)?.View;
                            if (colorPickerOption != null)
                            {
                                colorPickerOption.IsVisible = true;
                            }
                        }
                    }
                    if (AnnotationsToolbarViewDesktop != null)
                    {
                        var deleteOption = pdfViewerToolbar?.ScrollableToolbar?.Items?.FirstOrDefault(i => i.Name == AnnotationsToolbarViewDesktop.DeleteText)?.View;
                        if (deleteOption != null)
                        {
                            deleteOption.IsVisible = true;
                        }
                    }

                }
                else
                {
                    if (AnnotationsToolbarViewDesktop != null)
                    {
                        var deleteOption = pdfViewerToolbar?.ScrollableToolbar?.Items?.FirstOrDefault(i => i.Name == AnnotationsToolbarViewDesktop.DeleteText)?.View;
                        if (deleteOption != null)
                        {
                            deleteOption.IsVisible = false;
                        }
                    }

                }
                if (pdfViewerToolbar?.OverlayToolbar != null)
                {
                    previousToolbar = pdfViewerToolbar?.OverlayToolbar;
                }
                else if (pdfViewerToolbar?.ScrollableToolbar != null)
                {
                    previousToolbar = pdfViewerToolbar?.ScrollableToolbar;
                }
            
        }
        void VisibleOrInVisibleBorderStyleIcon(SecondaryAnnotationToolbarView pdfViewerToolbar)
        {
            var selectedItemView = pdfViewerToolbar.ScrollableToolbar?.LeadingItems?.FirstOrDefault(i => i.Name == "AnnotationType")?.View;
            var shapeView = pdfViewerToolbar.ScrollableToolbar?.LeadingItems?.FirstOrDefault(i => i.Name == "BorderStyle")?.View;
            if (SelectedAnnotation != null && ((SelectedAnnotation as PolygonAnnotation)?.BorderStyle == BorderStyle.Cloudy) || this.AnnotationSettings.Polygon.BorderStyle == BorderStyle.Cloudy)
            {
                if (selectedItemView != null)
                {
                    selectedItemView.IsVisible = false;
                }

                if (shapeView != null)
                {
                    shapeView.IsVisible = true;
                }

            }
            else
            {
                if (selectedItemView != null)
                {
                    selectedItemView.IsVisible = true;
                }

                if (shapeView != null)
                {
                    shapeView.IsVisible = false;
                }
            }
        }
    }
}
