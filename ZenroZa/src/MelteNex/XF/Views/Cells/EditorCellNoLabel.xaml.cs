/*
 * Content for an EditorCell that copies the view's background color onto its editor at
 * construction and again when the property named by StringResources.Lookup(94772) changes.
 */
namespace MelteNex.XF.Views.Cells
{
	using System.ComponentModel;
	using Xamarin.Forms;

	public partial class EditorCellNoLabel : ContentView
	{
		public EditorCellNoLabel()
		{
			this.InitializeComponent();
			editor.BackgroundColor = base.BackgroundColor;
			base.PropertyChanged += this.HandlePropertyChanged;
		}

		private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == StringResources.Lookup(94772))
			{
				editor.BackgroundColor = base.BackgroundColor;
			}
		}
	}
}
