namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Provides data for gesture events on the viewer.
    /// </summary>
    public class GestureEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the position of the gesture in the control.
        /// </summary>
        public Point Position { get; internal set; }

        /// <summary>
        /// Gets the page number on which the gesture occurred.
        /// </summary>
        public int PageNumber { get; internal set; } = -1;

        /// <summary>
        /// Gets the position of the gesture on the page.
        /// </summary>
        public Syncfusion.Drawing.PointF PagePosition { get; internal set; } = new Syncfusion.Drawing.PointF(-1f, -1f);
    }

    /// <summary>
    /// Provides data for the event raised when a hyperlink is clicked.
    /// </summary>
    public class HyperlinkClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the URI of the clicked hyperlink.
        /// </summary>
        public string Uri { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether the click has been handled.
        /// </summary>
        public bool Handled { get; set; }

        /// <summary>
        /// The URI can only be set inside the assembly; handlers set Handled to claim the click.
        /// </summary>
        internal HyperlinkClickedEventArgs(string uri)
        {
            Uri = uri;
        }
    }

    /// <summary>
    /// Wraps the tapped link view for internal routing; it has no Handled flag.
    /// </summary>
    internal class LinkTappedEventArgs : EventArgs
    {
        internal LinkView LinkView { get; set; }

        internal LinkTappedEventArgs(LinkView linkView)
        {
            LinkView = linkView;
        }
    }

    /// <summary>
    /// Provides data for the event raised when a signature is created.
    /// </summary>
    public class SignatureCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the created signature.
        /// </summary>
        public object Signature { get; private set; }

        /// <summary>
        /// Typed as object, so handlers must cast to the concrete signature type they expect.
        /// </summary>
        internal SignatureCreatedEventArgs(object signature)
        {
            Signature = signature;
        }
    }
}
