// Stand-in for Syncfusion.Maui.Popup (SfPopup, PopupStyle, PopupAnimationMode), headless: an open popup is announced to the host.
using System.ComponentModel;
using Microsoft.Maui.Controls.Headless;
using Syncfusion.Maui.StandIn;

namespace Syncfusion.Maui.Popup
{
    public enum PopupAnimationMode { Zoom, Fade, SlideOnLeft, SlideOnRight, SlideOnTop, SlideOnBottom, None }

    /// <summary>Look of the popup; nothing is drawn.</summary>
    public class PopupStyle : Element
    {
        public double StrokeThickness { get; set; }
        public CornerRadius CornerRadius { get; set; }
        public string HeaderFontFamily { get; set; }
        public double HeaderFontSize { get; set; }
        public Brush HeaderBackground { get; set; }
        public TextAlignment HeaderTextAlignment { get; set; }
        public Color HeaderTextColor { get; set; }
        public Color OverlayColor { get; set; }
    }

    /// <summary>A popup: Show() opens it (its content is built from ContentTemplate once, under the popup's BindingContext), Dismiss() closes it.</summary>
    [ContentProperty(nameof(PopupStyle))] // UpdateSensorPopUp.xaml puts its PopupStyle as the popup's content
    public class SfPopup : View
    {
        public static readonly BindableProperty IsOpenProperty = BP.Create<SfPopup, bool>(nameof(IsOpen), false, BindingMode.TwoWay,
            (b, o, n) => ((SfPopup)b).OnIsOpen((bool)n), (b, v) => ((SfPopup)b).KeepOpen((bool)v));
        public static readonly BindableProperty ContentTemplateProperty = BP.Create<SfPopup, DataTemplate>(nameof(ContentTemplate),
            changed: (b, o, n) => ((SfPopup)b).content = null);
        public static readonly BindableProperty PopupStyleProperty = BP.Create<SfPopup, PopupStyle>(nameof(PopupStyle));
        public static readonly BindableProperty HeaderTitleProperty = BP.Create<SfPopup, string>(nameof(HeaderTitle));
        public static readonly BindableProperty HeaderHeightProperty = BP.Create<SfPopup, double>(nameof(HeaderHeight), 72d);
        public static readonly BindableProperty ShowHeaderProperty = BP.Create<SfPopup, bool>(nameof(ShowHeader), true);
        public static readonly BindableProperty ShowFooterProperty = BP.Create<SfPopup, bool>(nameof(ShowFooter));
        public static readonly BindableProperty ShowCloseButtonProperty = BP.Create<SfPopup, bool>(nameof(ShowCloseButton));
        public static readonly BindableProperty StaysOpenProperty = BP.Create<SfPopup, bool>(nameof(StaysOpen));
        public static readonly BindableProperty IsFullScreenProperty = BP.Create<SfPopup, bool>(nameof(IsFullScreen));
        public static readonly BindableProperty AnimationModeProperty = BP.Create<SfPopup, PopupAnimationMode>(nameof(AnimationMode));

        Element content;

        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public DataTemplate ContentTemplate { get => (DataTemplate)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }
        public PopupStyle PopupStyle { get => (PopupStyle)GetValue(PopupStyleProperty); set => SetValue(PopupStyleProperty, value); }
        public string HeaderTitle { get => (string)GetValue(HeaderTitleProperty); set => SetValue(HeaderTitleProperty, value); }
        public double HeaderHeight { get => (double)GetValue(HeaderHeightProperty); set => SetValue(HeaderHeightProperty, value); }
        public bool ShowHeader { get => (bool)GetValue(ShowHeaderProperty); set => SetValue(ShowHeaderProperty, value); }
        public bool ShowFooter { get => (bool)GetValue(ShowFooterProperty); set => SetValue(ShowFooterProperty, value); }
        public bool ShowCloseButton { get => (bool)GetValue(ShowCloseButtonProperty); set => SetValue(ShowCloseButtonProperty, value); }
        public bool StaysOpen { get => (bool)GetValue(StaysOpenProperty); set => SetValue(StaysOpenProperty, value); }
        public bool IsFullScreen { get => (bool)GetValue(IsFullScreenProperty); set => SetValue(IsFullScreenProperty, value); }
        public PopupAnimationMode AnimationMode { get => (PopupAnimationMode)GetValue(AnimationModeProperty); set => SetValue(AnimationModeProperty, value); }

        /// <summary>
        /// Opening is a plain event raised with EventArgs.Empty in this stub, so a handler cannot
        /// cancel the opening; Syncfusion's SfPopup passes CancelEventArgs to Opening as it does to
        /// Closing.
        /// </summary>
        public event EventHandler Opening;
        public event EventHandler Opened;
        public event EventHandler<CancelEventArgs> Closing;
        public event EventHandler Closed;

        public void Show() => IsOpen = true;

        public void Show(bool isFullScreen) { IsFullScreen = isFullScreen; IsOpen = true; }

        /// <summary>Closes the popup unless a Closing handler cancels.</summary>
        public void Dismiss() => IsOpen = false;

        void OnIsOpen(bool open)
        {
            if (open)
            {
                Opening?.Invoke(this, EventArgs.Empty);
                GetVisualChildren();
                HeadlessHost.PopupOpened(this);
                Opened?.Invoke(this, EventArgs.Empty);
                return;
            }
            HeadlessHost.PopupClosed(this);
            Closed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Closing: raises Closing; a handler that cancels keeps the popup open.</summary>
        object KeepOpen(bool open)
        {
            if (open || !IsOpen) return open;
            var args = new CancelEventArgs();
            Closing?.Invoke(this, args);
            return args.Cancel;
        }

        public override IEnumerable<Element> GetVisualChildren()
        {
            if (content == null && ContentTemplate?.CreateContent() is Element e)
            {
                content = e;
                content.Parent = this;
            }
            return content == null ? Array.Empty<Element>() : new[] { content };
        }
    }
}
