namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Provides data for the event raised when a document fails to load.
    /// </summary>
    public class DocumentLoadFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the exception that caused the failure.
        /// </summary>
        public Exception? Exception { get; private set; }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        public string? Message { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the failure has been handled.
        /// </summary>
        public bool Handled { get; set; }

        /// <summary>
        /// Only the exception and message are kept; the stream and byte arguments are accepted but
        /// not stored.
        /// </summary>
        internal void SetData(Exception? exception, string? errorMessage, Stream? documentStream = null, byte[]? documentBytes = null)
        {
            // Either value may be null, so handlers should check both before use.
            Exception = exception;
            Message = errorMessage;
        }
    }

    /// <summary>
    /// Carries the overall document size and how many pages had been parsed when the event was
    /// raised.
    /// </summary>
    internal class DocumentLoadedEventArgs : EventArgs
    {
        internal double DocumentHeight { get; private set; }

        internal double DocumentWidth { get; private set; }

        internal int TotalPagesParsed { get; private set; }

        /// <summary>
        /// Routes through SetData so construction and reuse assign the same three values.
        /// </summary>
        internal DocumentLoadedEventArgs(double documentWidth, double documentHeight, int totalPagesParsed)
        {
            SetData(documentWidth, documentHeight, totalPagesParsed);
        }

        internal void SetData(double documentWidth, double documentHeight, int totalPagesParsed)
        {
            DocumentWidth = documentWidth;
            DocumentHeight = documentHeight;
            TotalPagesParsed = totalPagesParsed;
        }
    }

    /// <summary>
    /// Holds the current page list and a Handled flag that controls whether ClearData resets it.
    /// </summary>
    internal class PagesChangedEventArgs : EventArgs
    {
        internal List<int>? CurrentPages { get; private set; }

        internal bool Handled { get; set; }

        /// <summary>
        /// The list is stored by reference, not copied, so later changes by the caller show through
        /// here.
        /// </summary>
        internal void SetData(List<int>? currentPages = null)
        {
            CurrentPages = currentPages;
        }

        /// <summary>
        /// Does nothing until Handled is true; then it empties the stored list and clears the flag
        /// so the instance can be reused.
        /// </summary>
        internal void ClearData()
        {
            if (Handled)
            {
                // This empties the caller's list too, because the same List instance is held.
                CurrentPages?.Clear();
                Handled = false;
            }
        }
    }

    /// <summary>
    /// Provides data for the event raised when a password is required to open a document.
    /// </summary>
    public class PasswordRequestedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the password of the document.
        /// </summary>
        public string? Password { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the request has been handled.
        /// </summary>
        public bool Handled { get; set; }

        internal object? DocumentSource { get; set; }

        internal Exception? Exception { get; set; }

        /// <summary>
        /// Drops the source and exception references while leaving Password and Handled as they
        /// were.
        /// </summary>
        internal void Unload()
        {
            DocumentSource = null;
            Exception = null;
        }
    }
}
