using System;
using System.Linq;
using MelteNex.XF.Interfaces;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

/// <summary>
/// The one progress overlay: a pop-up with a busy indicator, a status text and an optional Cancel
/// button, shown while IsVisible is true.
/// </summary>
public class ProgressDialog : IProgressDialog
{
	public static ProgressDialog Instance { get; } = new ProgressDialog();

	readonly Rg.Plugins.Popup.Pages.PopupPage page;
	readonly Label label = new Label { HorizontalTextAlignment = TextAlignment.Center };
	readonly ActivityIndicator indicator = new ActivityIndicator { IsRunning = true };
	readonly Button cancelButton = new Button { IsVisible = false };
	Action onCancel;
	int percentComplete;
	bool isVisible;

	ProgressDialog()
	{
		cancelButton.Clicked += (s, e) => onCancel?.Invoke();
		page = new Rg.Plugins.Popup.Pages.PopupPage
		{
			CloseWhenBackgroundIsClicked = false,
			Content = new StackLayout { VerticalOptions = LayoutOptions.Center, Children = { indicator, label, cancelButton } }
		};
	}

	public string Text
	{
		get => label.Text;
		set => Device.BeginInvokeOnMainThread(() => label.Text = value);
	}

	/// <summary>-1 shows an indeterminate indicator.</summary>
	public int PercentComplete
	{
		get => percentComplete;
		set
		{
			percentComplete = value;
			Device.BeginInvokeOnMainThread(() => indicator.IsRunning = value < 100);
		}
	}

	public bool IsVisible
	{
		get => isVisible;
		set
		{
			if (isVisible == value)
				return;
			isVisible = value;
			Device.BeginInvokeOnMainThread(async () =>
			{
				bool shown = PopupNavigation.Instance.PopupStack.Contains(page);
				if (value && !shown)
					await PopupNavigation.Instance.PushAsync(page);
				else if (!value && shown)
					await PopupNavigation.Instance.RemovePageAsync(page);
			});
		}
	}

	public void SetCancel(Action onCancel, string cancelText = "Cancel")
	{
		this.onCancel = onCancel;
		Device.BeginInvokeOnMainThread(() =>
		{
			cancelButton.Text = cancelText;
			cancelButton.IsVisible = onCancel != null;
		});
	}

	public void Dispose()
	{
		SetCancel(null);
		IsVisible = false;
	}
}
