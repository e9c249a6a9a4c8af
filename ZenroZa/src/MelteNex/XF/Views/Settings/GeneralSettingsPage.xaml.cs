/*
 * Page handlers for general settings that ask the user to confirm a destructive choice in an
 * action sheet before running the matching command on the bound GeneralSettingsViewModel, and one
 * handler that throws an exception.
 */
using System;
using MelteNex.XF.Resources;
using MelteNex.XF.ViewModels;
using MelteNex.XF.ViewModels.Settings;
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
            // The command runs only when the returned text equals Strings.Delete and CanExecute
            // allows it; choosing Cancel or dismissing the sheet does nothing.
            if (await DisplayActionSheet(Strings.GeneralSettings_ClearPasswords_SafetyCheck, null, null, Strings.Delete, Strings.Cancel) == Strings.Delete && ((GeneralSettingsViewModel)BindingContext).ClearPasswords.CanExecute(null))
            {
                ((GeneralSettingsViewModel)BindingContext).ClearPasswords.Execute(null);
            }
        }

        protected async void ResetAll_Clicked(object sender, EventArgs e)
        {
            // Same confirm-then-execute pattern as clearing passwords, applied to ResetAll.
            if (await DisplayActionSheet(Strings.GeneralSettings_ResetAll_SafetyCheck, null, null, Strings.Delete, Strings.Cancel) == Strings.Delete && ((GeneralSettingsViewModel)BindingContext).ResetAll.CanExecute(null))
            {
                ((GeneralSettingsViewModel)BindingContext).ResetAll.Execute(null);
            }
        }

        protected void Crash_Clicked(object sender, EventArgs e)
        {
            // The exception escapes an async-free event handler, so it is not caught on this page.
            throw new Exception("Test C# Exception");
        }
    }
}
