namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Provides data for the event raised before a modal view appears.
    /// </summary>
    public class ModalViewAppearingEventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether the modal view should be prevented from appearing.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Internal constructor, so only the viewer creates these; Cancel starts false.
        /// </summary>
        internal ModalViewAppearingEventArgs()
        {
        }
    }

    /// <summary>
    /// Provides data for the event raised before an annotation modal view appears.
    /// </summary>
    public class AnnotationModalViewAppearingEventArgs : ModalViewAppearingEventArgs
    {
        /// <summary>
        /// Gets the annotation associated with the modal view.
        /// </summary>
        public Annotation Annotation { get; }

        /// <summary>
        /// Exposes the annotation so a handler can decide whether to set Cancel.
        /// </summary>
        internal AnnotationModalViewAppearingEventArgs(Annotation annotation)
        {
            Annotation = annotation;
        }
    }

    /// <summary>
    /// Provides data for the event raised before a form field modal view appears.
    /// </summary>
    public class FormFieldModalViewAppearingEventArgs : ModalViewAppearingEventArgs
    {
        /// <summary>
        /// Gets the form field associated with the modal view.
        /// </summary>
        public FormField FormField { get; }

        /// <summary>
        /// Exposes the form field so a handler can decide whether to set Cancel.
        /// </summary>
        internal FormFieldModalViewAppearingEventArgs(FormField formField)
        {
            FormField = formField;
        }
    }
}
