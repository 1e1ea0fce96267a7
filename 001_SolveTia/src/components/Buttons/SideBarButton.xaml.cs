/*
 * A sidebar menu button with three looks: enabled, active (the selected entry) and disabled. Each
 * state method sets enablement, colours and opacity, then swaps the icon for the variant of the
 * same family. The family is found by comparing ImageSource.ToString() with "File: " plus each
 * icon path, the text a file image source gives. Since any of a family's variants matches, the
 * methods can be called in any order and from any state. An icon outside the listed families is
 * left as it is.
 */
using SolveTia.Constants.Images;
using Syncfusion.Maui.Buttons;

namespace SolveTia.Components.Buttons;

public partial class SideBarButton : SfButton
{
    public SideBarButton()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Clears the border and restores full opacity; BackgroundColor is not touched, so a colour set
    /// by ActiveButton stays.
    /// </summary>
    public void EnableButton()
    {
        IsEnabled = true;
        TextColor = Colors.White;
        StrokeThickness = 0;
        Opacity = 1;

        // ImageSource must be set before this runs, as every test calls ToString on it. Example:
        // an icon at IconParameterActivate prints as "File: " plus that path, this test matches
        // and the icon becomes IconParameterEnable; the later tests check other families and leave
        // it alone.
        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconParameterEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconParameterActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconParameterDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconParameterEnable);
        }

        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConnectivityEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConnectivityActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConnectivityDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconConnectivityEnable);
        }

        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconCalibrationEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconCalibrationActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconCalibrationDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconCalibrationEnable);
        }

        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConformityEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConformityActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConformityDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconConformityEnable);
        }

        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconDiagnosticSensorEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconDiagnosticSensorActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconDiagnosticSensorDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconDiagnosticSensorEnable);
        }

        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconDiagnosticNetworkEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconDiagnosticNetworkActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconDiagnosticNetworkDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconDiagnosticNetworkEnable);
        }

        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConnexionEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConnexionActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConnexionDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconConnexionEnable);
        }

        // The profile family has only Enable and Activate images, so it is matched on two paths.
        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconProfilEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconProfilActivate))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconProfilEnable);
        }

    }

    /// <summary>
    /// Marks the selected entry with teal text and a dark blue background; the same family tests
    /// then switch the icon to its Activate variant.
    /// </summary>
    public void ActiveButton()
    {
        IsEnabled = true;
        TextColor = Color.FromArgb("#13B7BB");
        Opacity = 1;
        BackgroundColor = Color.FromArgb("#334c65 ");
        // Same matching as in EnableButton: any variant of the family leads to the Activate image.
        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconParameterEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconParameterActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconParameterDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconParameterActivate);
        }

        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConnectivityEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConnectivityActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConnectivityDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconConnectivityActivate);
        }

        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconCalibrationEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconCalibrationActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconCalibrationDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconCalibrationActivate);
        }

        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConformityEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConformityActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConformityDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconConformityActivate);
        }

        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconDiagnosticSensorEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconDiagnosticSensorActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconDiagnosticSensorDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconDiagnosticSensorActivate);
        }

        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconDiagnosticNetworkEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconDiagnosticNetworkActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconDiagnosticNetworkDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconDiagnosticNetworkActivate);
        }

        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConnexionEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConnexionActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConnexionDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconConnexionActivate);
        }

        // The profile icon takes its Activate image, as the other families do.
        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconProfilEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconProfilActivate))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconProfilActivate);
        }
    }

    /// <summary>
    /// IsEnabled false stops taps, and opacity 0.1 leaves the button faint; the border and
    /// background are not changed.
    /// </summary>
    public void DisableButton()
    {
        IsEnabled = false;
        TextColor = Colors.White;
        Opacity = 0.1;

        // Each family, whatever its current variant, moves to its Disable image.
        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconParameterEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconParameterActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconParameterDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconParameterDisable);
        }

        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConnectivityEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConnectivityActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConnectivityDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconConnectivityDisable);
        }

        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconCalibrationEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconCalibrationActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconCalibrationDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconCalibrationDisable);
        }

        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConformityEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConformityActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConformityDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconConformityDisable);
        }

        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconDiagnosticSensorEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconDiagnosticSensorActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconDiagnosticSensorDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconDiagnosticSensorDisable);
        }

        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconDiagnosticNetworkEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconDiagnosticNetworkActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconDiagnosticNetworkDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconDiagnosticNetworkDisable);
        }

        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConnexionEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConnexionActivate) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconConnexionDisable))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconConnexionDisable);
        }

        // With no Disable image for the profile family, it falls back to IconProfilEnable, dimmed
        // only by the 0.1 opacity.
        if (ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconProfilEnable) || ImageSource.ToString() == ("File: " + ImageUrlsMenu.IconProfilActivate))
        {
            ImageSource = ImageSource.FromFile(ImageUrlsMenu.IconProfilEnable);
        }
    }
}
