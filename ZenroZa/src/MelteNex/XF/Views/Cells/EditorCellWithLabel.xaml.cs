/*
 * Code-behind whose constructor loads this partial class's compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Cells;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class EditorCellWithLabel
{
	public EditorCellWithLabel()
	{
		InitializeComponent();
	}
}
