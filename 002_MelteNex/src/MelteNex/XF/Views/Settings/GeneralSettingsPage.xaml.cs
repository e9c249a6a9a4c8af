using System;
using MelteNex.Core.App.Enums;
using MelteNex.Core.App.Services;
using MelteNex.XF.Data;
using MelteNex.XF.ViewModels;
using MelteNex.XF.ViewModels.Settings;
using RoyalUtils.Platform;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Settings
{
    public class GeneralSettingsPage : ContentPage
    {
        public GeneralSettingsPage()
        {
        }

        protected async void ClearPasswords_Clicked(object sender, EventArgs e)
        {
            // Only the Delete button's text runs the command; Cancel or dismissing the sheet
            // leaves data untouched. BindingContext must be a GeneralSettingsViewModel, or the
            // cast throws.
            if (await DisplayActionSheet(Strings.Question_DeletePasswords, null, null, Strings.Answer_Delete, Strings.Answer_Cancel) == Strings.Answer_Delete && ((GeneralSettingsViewModel)BindingContext).DeleteAllPasswordsCommand.CanExecute(null))
            {
                ((GeneralSettingsViewModel)BindingContext).DeleteAllPasswordsCommand.Execute(null);
            }
        }

        protected async void ResetAll_Clicked(object sender, EventArgs e)
        {
            if (await DisplayActionSheet(Strings.Question_ResetAll, null, null, Strings.Answer_Delete, Strings.Answer_Cancel) == Strings.Answer_Delete && ((GeneralSettingsViewModel)BindingContext).ResetAllCommand.CanExecute(null))
            {
                ((GeneralSettingsViewModel)BindingContext).ResetAllCommand.Execute(null);
            }
        }

        protected void Crash_Clicked(object sender, EventArgs e)
        {
            // Left uncaught, so it escapes the click handler on the UI thread and ends the app.
            throw new Exception("Test C# Exception");
        }
    }
}
