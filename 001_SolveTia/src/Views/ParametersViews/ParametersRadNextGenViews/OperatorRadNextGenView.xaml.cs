using System;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using SolveTia.ViewModels.ParametersViewModels.ParametersRadNextGenViewModels;

namespace SolveTia.Views.ParametersViews.ParametersRadNextGenViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class OperatorRadNextGenView : ContentView
{
    public OperatorRadNextGenView()
	{
		InitializeComponent();
		// Every instance of this view binds to the same shared view model, so all of them show and
		// edit one state.
		BindingContext = OperatorRadNextGenViewModel.Instance;
	}

    /// <summary>
    /// Gère les clics sur le bouton d'envoi des informations utilisateur vers la radio
    /// </summary>
    private async void SaveButton_Clicked(object sender, EventArgs e)
    {
        await OperatorRadNextGenViewModel.Instance.SendUserToSensor();
    }

    private void Entry_TextChanged(object sender, TextChangedEventArgs e)
    {
        var entry = sender as Entry;
        if (entry == null) return;

        // Filtre pour ne garder que les chiffres
        string filteredText = new string(e.NewTextValue.Where(char.IsDigit).ToArray());

        // Si le texte filtré est différent du texte original, on met à jour
        if (filteredText != e.NewTextValue)
        {
            // Assigning Text raises TextChanged again, but that second pass sees only digits and
            // changes nothing, so the loop stops.
            entry.Text = filteredText;
        }
    }
}
