// Stand-in for Syncfusion.Maui.ProgressBar (SfLinearProgressBar), headless: Progress is the value printed.
using Syncfusion.Maui.StandIn;

namespace Syncfusion.Maui.ProgressBar
{
    public class SfLinearProgressBar : View
    {
        public static readonly BindableProperty ProgressProperty = BP.Create<SfLinearProgressBar, double>(nameof(Progress));
        public static readonly BindableProperty ProgressFillProperty = BP.Create<SfLinearProgressBar, Brush>(nameof(ProgressFill));
        public static readonly BindableProperty TrackFillProperty = BP.Create<SfLinearProgressBar, Brush>(nameof(TrackFill));
        public static readonly BindableProperty TrackHeightProperty = BP.Create<SfLinearProgressBar, double>(nameof(TrackHeight), 5d);
        public static readonly BindableProperty ProgressCornerRadiusProperty = BP.Create<SfLinearProgressBar, CornerRadius>(nameof(ProgressCornerRadius));

        public double Progress { get => (double)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }
        public Brush ProgressFill { get => (Brush)GetValue(ProgressFillProperty); set => SetValue(ProgressFillProperty, value); }
        public Brush TrackFill { get => (Brush)GetValue(TrackFillProperty); set => SetValue(TrackFillProperty, value); }
        public double TrackHeight { get => (double)GetValue(TrackHeightProperty); set => SetValue(TrackHeightProperty, value); }
        public CornerRadius ProgressCornerRadius { get => (CornerRadius)GetValue(ProgressCornerRadiusProperty); set => SetValue(ProgressCornerRadiusProperty, value); }
    }
}
