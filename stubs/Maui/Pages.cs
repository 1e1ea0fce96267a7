// Stand-in for Microsoft.Maui.Controls.Application / Page / ContentPage / Window (headless; a page has a fixed 1280x800 window size,
// and no platform window stands behind the application: Windows is empty).
namespace Microsoft.Maui.Controls
{
    public partial class Page : VisualElement
    {
        /// <summary>The headless window size a page fills.</summary>
        public const double WindowWidth = 1280, WindowHeight = 800;

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page), null);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness));
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(Page), false);
        public static readonly BindableProperty BackgroundImageSourceProperty = BindableProperty.Create(nameof(BackgroundImageSource), typeof(ImageSource), typeof(Page), null);
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public ImageSource BackgroundImageSource { get => (ImageSource)GetValue(BackgroundImageSourceProperty); set => SetValue(BackgroundImageSourceProperty, value); }

        /// <summary>
        /// Unlike MAUI, where Width is the size the layout arranged and stays -1 until then, this
        /// stub derives it: WidthRequest when one is set (0 or more), else the parent element's
        /// Width, else the fixed 1280; Height below follows the same order with 800.
        /// </summary>
        public override double Width => WidthRequest >= 0 ? WidthRequest : Parent is VisualElement p ? p.Width : WindowWidth;
        public override double Height => HeightRequest >= 0 ? HeightRequest : Parent is VisualElement p ? p.Height : WindowHeight;

        public event EventHandler Appearing;
        public event EventHandler Disappearing;
        public bool HasAppeared { get; private set; }
        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
        protected virtual bool OnBackButtonPressed() => false;

        /// <summary>Host: the page is shown.</summary>
        public void SendAppearing()
        {
            if (HasAppeared) return;
            HasAppeared = true;
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Host: the page is hidden.</summary>
        public void SendDisappearing()
        {
            if (!HasAppeared) return;
            HasAppeared = false;
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }
    }

    public class TemplatedPage : Page { }

    [ContentProperty(nameof(Content))]
    public class ContentPage : TemplatedPage
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), null, propertyChanged: ContentHelper.Reparent);
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public override IEnumerable<Element> GetVisualChildren() => ContentHelper.One(Content);
    }

    public partial class Application : Element
    {
        public Application() { Current = this; }

        public static Application Current { get; set; }

        Page mainPage;
        public Page MainPage
        {
            get => mainPage;
            set
            {
                if (mainPage == value) return;
                OnPropertyChanging();
                if (mainPage?.Parent == this) mainPage.Parent = null;
                mainPage = value;
                if (mainPage != null) mainPage.Parent = this;
                OnPropertyChanged();
            }
        }

        ResourceDictionary resources;
        public ResourceDictionary Resources { get => resources ??= new ResourceDictionary(); set => resources = value; }

        public IReadOnlyList<Window> Windows { get; } = new List<Window>();

        public override IEnumerable<Element> GetVisualChildren() => ContentHelper.One(MainPage);

        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }
    }

    public class Window : Element
    {
        public IElementHandler Handler { get; set; }
    }
}

namespace Microsoft.Maui
{
    public interface IElementHandler
    {
        object PlatformView { get; }
    }
}
