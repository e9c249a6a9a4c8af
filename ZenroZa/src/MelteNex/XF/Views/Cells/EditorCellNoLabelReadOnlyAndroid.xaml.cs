/*
 * Read-only EditorCell content whose OnLabelTapped opens a modal text page titled with the cell's
 * Label and showing its Text, so the binding context must be an EditorCell.
 */
namespace MelteNex.XF.Views.Cells
{
	using System;
	using MelteNex.XF.ViewModels;
	using Xamarin.Forms;

	public partial class EditorCellNoLabelReadOnlyAndroid : ContentView
	{
		public EditorCellNoLabelReadOnlyAndroid()
		{
			this.InitializeComponent();
		}

		private async void OnLabelTapped(object sender, EventArgs e)
		{
			EditorCell cell = (EditorCell) base.BindingContext;
			await ModalNavigation.PushModalAsync(new TextPageViewModel
			{
				Title = cell.Label,
				Text = cell.Text
			}, true);
		}
	}
}
