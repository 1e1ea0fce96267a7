/*
 * Asks the user to confirm before a hyperlink is followed. The constructor builds a wrapping
 * description label and a Cancel/Open pair, then hands them to the DialogBase body and footer.
 * Callers set Uri and call SetContent to fill the title and message. They may also assign
 * HyperlinkSettings and then call ApplyStyleForButtons to restyle the buttons, texts and frame.
 * Open launches Uri in the system-preferred browser when it is non-empty, both buttons reset their
 * style and close the dialog, and OnClose blanks the texts so the next showing starts empty.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the Hyperlink dialog view in Pdf viewer.
    /// </summary>
    internal class HyperlinkDialog : DialogBase
    {
        #region Fields

        /// <summary>
        /// Created once by CreateDescription; SetContent fills its text and OnClose clears it.
        /// </summary>
        private Label DescriptionLabel;

        /// <summary>
        /// Both buttons are assigned in CreateOptions and kept as fields so ApplyStyleForButtons
        /// can restyle them later.
        /// </summary>
        private Button openButton;

        private Button cancelButton;

        /// <summary>
        /// Gets the hyperlink theme settings.
        /// </summary>
        internal HyperlinkThemeSettings HyperlinkSettings { get; set; }

        /// <summary>
        /// Target opened by the Open button; when null or empty, Open only closes the dialog.
        /// OnClose does not clear it, so it stays until it is reassigned.
        /// </summary>
        internal string Uri { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="HyperlinkDialog"/> class.
        /// </summary>
        internal HyperlinkDialog()
        {
            // Must run before AddBody, because DescriptionLabel is still null until
            // CreateDescription assigns it.
            CreateDescription();
            AddBody(DescriptionLabel);
            // The footer receives the buttons in list order, Cancel first and then Open.
            AddFooterOptions(CreateOptions());
        }

        #endregion

        #region Methods

        /// <summary>
        /// Does nothing while HyperlinkSettings is null, so it has to be called after the settings
        /// are assigned and again whenever they change. Font size and corner radius are copied only
        /// for the normal state.
        /// </summary>
        internal void ApplyStyleForButtons()
        {
            if (HyperlinkSettings != null)
            {
                // The type test skips the button entirely if CreateTextButton returned something
                // other than a MaterialTextButton.
                if (openButton is MaterialTextButton openTextButton)
                {
                    openTextButton.NormalTextColor = HyperlinkSettings.OpenButtonTextColor;
                    openTextButton.HoverTextColor = HyperlinkSettings.OpenButtonHoverTextColor;
                    openTextButton.PressedTextColor = HyperlinkSettings.OpenButtonPressedTextColor;
                    openTextButton.DisabledTextColor = HyperlinkSettings.OpenButtonDisabledTextColor;
                    openTextButton.NormalBackgroundColor = HyperlinkSettings.OpenButtonBackgroundColor;
                    openTextButton.HoverBackgroundColor = HyperlinkSettings.OpenButtonHoverBackgroundColor;
                    openTextButton.PressedBackgroundColor = HyperlinkSettings.OpenButtonPressedBackgroundColor;
                    openTextButton.DisabledBackgroundColor = HyperlinkSettings.OpenButtonDisabledBackgroundColor;
                    openTextButton.NormalBorderColor = HyperlinkSettings.OpenButtonBorderColor;
                    openTextButton.HoverBorderColor = HyperlinkSettings.OpenButtonHoverBorderColor;
                    openTextButton.PressedBorderColor = HyperlinkSettings.OpenButtonPressedBorderColor;
                    openTextButton.DisabledBorderColor = HyperlinkSettings.OpenButtonDisabledBorderColor;
                    openTextButton.NormalBorderThickness = HyperlinkSettings.OpenButtonBorderThickness;
                    openTextButton.HoverBorderThickness = HyperlinkSettings.OpenButtonHoverBorderThickness;
                    openTextButton.PressedBorderThickness = HyperlinkSettings.OpenButtonPressedBorderThickness;
                    openTextButton.DisabledBorderThickness = HyperlinkSettings.OpenButtonDisabledBorderThickness;
                    openTextButton.NormalFontSize = HyperlinkSettings.OpenButtonFontSize;
                    openTextButton.NormalCornerRadius = HyperlinkSettings.OpenButtonCornerRadius;
                }
                if (cancelButton is MaterialTextButton cancelTextButton)
                {
                    cancelTextButton.NormalTextColor = HyperlinkSettings.CancelButtonTextColor;
                    cancelTextButton.HoverTextColor = HyperlinkSettings.CancelButtonHoverTextColor;
                    cancelTextButton.PressedTextColor = HyperlinkSettings.CancelButtonPressedTextColor;
                    cancelTextButton.DisabledTextColor = HyperlinkSettings.CancelButtonDisabledTextColor;
                    cancelTextButton.NormalBackgroundColor = HyperlinkSettings.CancelButtonBackgroundColor;
                    cancelTextButton.HoverBackgroundColor = HyperlinkSettings.CancelButtonHoverBackgroundColor;
                    cancelTextButton.PressedBackgroundColor = HyperlinkSettings.CancelButtonPressedBackgroundColor;
                    cancelTextButton.DisabledBackgroundColor = HyperlinkSettings.CancelButtonDisabledBackgroundColor;
                    cancelTextButton.NormalBorderColor = HyperlinkSettings.CancelButtonBorderColor;
                    cancelTextButton.HoverBorderColor = HyperlinkSettings.CancelButtonHoverBorderColor;
                    cancelTextButton.PressedBorderColor = HyperlinkSettings.CancelButtonPressedBorderColor;
                    cancelTextButton.DisabledBorderColor = HyperlinkSettings.CancelButtonDisabledBorderColor;
                    cancelTextButton.NormalBorderThickness = HyperlinkSettings.CancelButtonBorderThickness;
                    cancelTextButton.HoverBorderThickness = HyperlinkSettings.CancelButtonHoverBorderThickness;
                    cancelTextButton.PressedBorderThickness = HyperlinkSettings.CancelButtonPressedBorderThickness;
                    cancelTextButton.DisabledBorderThickness = HyperlinkSettings.CancelButtonDisabledBorderThickness;
                    cancelTextButton.NormalFontSize = HyperlinkSettings.CancelButtonFontSize;
                    cancelTextButton.NormalCornerRadius = HyperlinkSettings.CancelButtonCornerRadius;
                }
                // The close icon gets no disabled-state colors or corner radius, unlike the text
                // buttons. Its glyph color is set through the text color properties.
                if (CloseButton is MaterialIconButton closeIconButton)
                {
                    closeIconButton.NormalBackgroundColor = HyperlinkSettings.CloseButtonBackgroundColor;
                    closeIconButton.HoverBackgroundColor = HyperlinkSettings.CloseButtonHoverBackgroundColor;
                    closeIconButton.PressedBackgroundColor = HyperlinkSettings.CloseButtonPressedBackgroundColor;
                    closeIconButton.NormalBorderColor = HyperlinkSettings.CloseButtonIconBorderColor;
                    closeIconButton.HoverBorderColor = HyperlinkSettings.CloseButtonHoverIconBorderColor;
                    closeIconButton.PressedBorderColor = HyperlinkSettings.CloseButtonPressedIconBorderColor;
                    closeIconButton.NormalBorderThickness = HyperlinkSettings.CloseButtonIconBorderThickness;
                    closeIconButton.HoverBorderThickness = HyperlinkSettings.CloseButtonHoverIconBorderThickness;
                    closeIconButton.PressedBorderThickness = HyperlinkSettings.CloseButtonPressedIconBorderThickness;
                    closeIconButton.NormalTextColor = HyperlinkSettings.CloseButtonIconForegroundColor;
                    closeIconButton.HoverTextColor = HyperlinkSettings.CloseButtonHoverIconForegroundColor;
                    closeIconButton.PressedTextColor = HyperlinkSettings.CloseButtonPressedIconForegroundColor;
                    closeIconButton.NormalFontSize = HyperlinkSettings.CloseButtonFontSize;
                }
                // Title and description take the themed font size and color, replacing the
                // defaults from CreateDescription.
                if (TitleLabel != null)
                {
                    TitleLabel.FontSize = HyperlinkSettings.DialogTitleFontSize;
                    TitleLabel.TextColor = HyperlinkSettings.DialogTitleTextColor;
                }
                if(DescriptionLabel != null)
                {
                    DescriptionLabel.FontSize = HyperlinkSettings.DialogDescriptionFontSize;
                    DescriptionLabel.TextColor = HyperlinkSettings.DialogDescriptionTextColor;
                }
                // Dialog takes the background color, while the fill of the surrounding
                // BackgroundContent takes DialogBorderColor. That fill, together with the stroke
                // thickness below, forms the visible border.
                if(Dialog != null)
                    Dialog.BackgroundColor = HyperlinkSettings.DialogBackgroundColor;
                // The corner radius is applied only when the stroke shape is a RoundRectangle; any
                // other shape keeps its corners. BackgroundContent itself is used without a null
                // check.
                if (BackgroundContent.StrokeShape is Microsoft.Maui.Controls.Shapes.RoundRectangle roundRectangle)
                    roundRectangle.CornerRadius = HyperlinkSettings.DialogCornerRadius;
                BackgroundContent.BackgroundColor = HyperlinkSettings.DialogBorderColor;
                BackgroundContent.StrokeThickness = HyperlinkSettings.DialogBorderThickness;
            }
        }

        /// <summary>
        /// The description is appended directly to the localized "CanOpenWebPage" text with no
        /// separator added, so any spacing must come from the resource string. With a null
        /// DescriptionLabel only the title changes.
        /// </summary>
        internal void SetContent(string title, string description)
        {
            Title = title;
            if (DescriptionLabel != null)
            {
                DescriptionLabel.Text = SfPdfViewerResources.GetLocalizedString("CanOpenWebPage") + description;
            }
        }

        /// <summary>
        /// Sets fixed defaults: a width between 240 and 312, 14-point text and word wrapping.
        /// Auto-scaling is disabled, so the size ignores the system text scale; the theme can still
        /// override size and color.
        /// </summary>
        private void CreateDescription()
        {
            DescriptionLabel = new Label()
            {
                MinimumWidthRequest = 240,
                MaximumWidthRequest = 312,
                LineHeight = 1.25,
                FontSize = 14,
                FontAutoScalingEnabled = false,
                TextColor = Color.FromRgba("#49454F"),
                LineBreakMode = LineBreakMode.WordWrap,
            };
        }

        /// <summary>
        /// Handlers are attached to Released rather than Clicked. The fields are assigned here as a
        /// side effect, so this must run before ApplyStyleForButtons can style the buttons.
        /// </summary>
        private List<Button> CreateOptions()
        {
            cancelButton = CreateTextButton(SfPdfViewerResources.GetLocalizedString("Cancel"));
            cancelButton.FontAutoScalingEnabled = false;
            cancelButton.Released += CancelButton_Clicked;
            openButton = CreateTextButton(SfPdfViewerResources.GetLocalizedString("Open"));
            openButton.FontAutoScalingEnabled = false;
            openButton.Released += OpenButton_Clicked;
            List<Button> optionItems = new List<Button>()
            {
                cancelButton,
                openButton,
            };

            return optionItems;
        }

        /// <summary>
        /// Shared behavior for both buttons: reset the style of the released button, then close.
        /// </summary>
        private void OpenButton_Clicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Uri))
            {
                // The returned task is discarded, so the dialog closes without waiting for the
                // browser to open, and any failure of that task is not observed here.
                _ = Browser.Default.OpenAsync(Uri, BrowserLaunchMode.SystemPreferred);
            }

            // Passes the released button, so its style is reset before the dialog disappears.
            ResetButtonStyleOnClose(sender);
            Close();
        }

        /// <summary>
        /// Closes the dialog without opening Uri.
        /// </summary>
        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            ResetButtonStyleOnClose(sender);
            Close();
        }

        #endregion

        /// <summary>
        /// Blanks the title and description before the base close runs, so a reused dialog never
        /// shows the previous link's text before SetContent is called again.
        /// </summary>
        protected override void OnClose()
        {
            Title = "";
            if (DescriptionLabel != null)
                DescriptionLabel.Text = "";
            base.OnClose();
        }
    }
}
