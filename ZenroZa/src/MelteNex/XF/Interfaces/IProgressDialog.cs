/*
 * Declares a disposable progress dialog with text, integer percent, visibility and a cancel
 * action.
 */
using System;

namespace MelteNex.XF.Interfaces
{
    public interface IProgressDialog : IDisposable
    {
        string Text { get; set; }
        int PercentComplete { get; set; }
        bool IsVisible { get; set; }
        void SetCancel(Action onCancel, string cancelText = "Cancel");
    }
}
