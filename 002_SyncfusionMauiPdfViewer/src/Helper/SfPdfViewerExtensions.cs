/*
 * Sets screen-reader text on a MAUI view and returns the same view so calls can be chained. The
 * hint and heading level are applied only when given.
 */
namespace Syncfusion.Maui.PdfViewer
{
    internal static class SfPdfViewerExtensions
    {
        internal static View SetAccessibility(this View view, string description = "", string hint = "", SemanticHeadingLevel headingLevel = SemanticHeadingLevel.None)
        {
            if (!string.IsNullOrEmpty(description))
            {
                SemanticProperties.SetDescription(view, description);
            }
            else if (view is IText textView)
            {
                SemanticProperties.SetDescription(view, textView.Text);
            }
            if (!string.IsNullOrEmpty(hint))
            {
                SemanticProperties.SetHint(view, hint);
            }
            if (headingLevel != SemanticHeadingLevel.None)
            {
                SemanticProperties.SetHeadingLevel(view, headingLevel);
            }
            return view;
        }
    }
}
