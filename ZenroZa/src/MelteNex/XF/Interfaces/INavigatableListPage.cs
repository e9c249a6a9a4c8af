/*
 * Declares up/down navigation: bool checks and steps that return a ViewModel.
 */
using MelteNex.XF.ViewModels;
using Xamarin.Forms;

namespace MelteNex.XF.Interfaces
{
    public interface INavigatableListPage
    {
        bool CanNavigateUp();
        bool CanNavigateDown();
        ViewModel NavigateUp();
        ViewModel NavigateDown();
    }
}
