using Xamarin.Forms;

// LogPage.xaml names these types without a prefix.
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2014/forms", "MelteNex.XF.MarkupExtensions")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2014/forms", "Syncfusion.SfDataGrid.XForms", AssemblyName = "Syncfusion.SfDataGrid.XForms")]
