// Stand-in for Syncfusion.Maui.PdfViewer.SfPdfViewer (headless): DocumentSource is read with PdfPig; each page is shown as a Label of its text.
using UglyToad.PdfPig;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Loading runs synchronously inside the DocumentSource change callback, so assigning the
    /// property parses the whole document before the setter returns; each page becomes a Label
    /// parented to the viewer and returned by GetVisualChildren.
    /// </summary>
    public class SfPdfViewer : View
    {
        /// <summary>The document: a Stream (read from its start; its Position is restored and it stays open) or a byte[].</summary>
        public static readonly BindableProperty DocumentSourceProperty = BindableProperty.Create(nameof(DocumentSource), typeof(object), typeof(SfPdfViewer),
            propertyChanged: (b, o, n) => ((SfPdfViewer)b).Load(n));
        public static readonly BindableProperty PageCountProperty = BindableProperty.Create(nameof(PageCount), typeof(int), typeof(SfPdfViewer), 0);

        /// <summary>
        /// Holds the page labels, or the single error label after an unhandled failure; Load
        /// empties it before each new source.
        /// </summary>
        readonly List<Label> pages = new();

        public object DocumentSource { get => GetValue(DocumentSourceProperty); set => SetValue(DocumentSourceProperty, value); }
        public int PageCount { get => (int)GetValue(PageCountProperty); private set => SetValue(PageCountProperty, value); }

        public event EventHandler<EventArgs> DocumentLoaded;
        public event EventHandler<DocumentLoadFailedEventArgs> DocumentLoadFailed;
        public event EventHandler<EventArgs> DocumentUnloaded;

        public override IEnumerable<Element> GetVisualChildren() => pages.ToArray();

        void Load(object source)
        {
            foreach (var p in pages) p.Parent = null;
            pages.Clear();
            // DocumentUnloaded fires only when the previous document had pages, so replacing a
            // failed load or a zero-page document raises no unload event; a null source unloads
            // and stops here.
            if (PageCount > 0) { PageCount = 0; DocumentUnloaded?.Invoke(this, EventArgs.Empty); }
            if (source == null) return;
            try
            {
                // ReadAll throws NotSupportedException for any other source type, and the catch
                // below reports that like a parse error.
                using var document = PdfDocument.Open(ReadAll(source));
                foreach (var page in document.GetPages())
                {
                    var text = ContentOrderTextExtractor.GetText(page).Trim();
                    // For the second page of five this reads "Page 2/5: " followed by the trimmed
                    // page text.
                    pages.Add(new Label { Text = $"Page {page.Number}/{document.NumberOfPages}: {text}", Parent = this });
                }
                // PageCount and DocumentLoaded come only after every page has its label.
                PageCount = document.NumberOfPages;
                DocumentLoaded?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception e) when (e is not OutOfMemoryException)
            {
                var args = new DocumentLoadFailedEventArgs();
                args.SetData(e, e.Message);
                DocumentLoadFailed?.Invoke(this, args);
                // A handler that sets Handled keeps the viewer empty instead of showing the
                // message; OutOfMemoryException is not caught here at all.
                if (!args.Handled) pages.Add(new Label { Text = "The document could not be loaded: " + e.Message, Parent = this });
            }
        }

        /// <summary>The bytes of the document; a seekable stream is read from its start and left at the position it had.</summary>
        static byte[] ReadAll(object source)
        {
            switch (source)
            {
                // A byte array is used as given, without a copy.
                case byte[] bytes: return bytes;
                case Stream stream:
                    var copy = new MemoryStream();
                    // A non-seekable stream is read from wherever it stands and is left at its
                    // end.
                    long? position = stream.CanSeek ? stream.Position : null;
                    try
                    {
                        if (position != null) stream.Position = 0;
                        stream.CopyTo(copy);
                    }
                    finally { if (position != null) stream.Position = position.Value; }
                    return copy.ToArray();
                default: throw new NotSupportedException("DocumentSource must be a Stream or a byte array, not " + source.GetType().Name);
            }
        }
    }
}
