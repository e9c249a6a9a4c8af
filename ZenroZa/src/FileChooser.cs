/*
 * Lets the user pick a file through a system chooser and passes the picked content URI to a
 * SharedFileImporter. Open subscribes to the main activity's result event before starting the
 * chooser. HandleResult unsubscribes once the matching result arrives, so the handler lasts one
 * round trip.
 */
using Android.Content;
using MelteNex.XF.Android;
using MelteNex.XF.Interfaces;

internal class FileChooser : IFileChooser
{
	private const int ChooseFileRequestCode = 10001;
	private readonly SharedFileImporter sharedFileImporter;

	private SharedFileImporter Importer => sharedFileImporter;

	public FileChooser(SharedFileImporter importer)
	{
		sharedFileImporter = importer;
	}

	public void Open()
	{
		MainActivity mainActivity = default;

		Intent intent = new Intent(StringResources.Lookup(20602));
		intent.AddCategory(StringResources.Lookup(20572));
		intent.SetType(StringResources.Lookup(21439));

		mainActivity = (MainActivity)ActivityHolder.Get();
		mainActivity.ActivityResult += HandleResult;
		mainActivity.StartActivityForResult(Intent.CreateChooser(intent, ChooserTitles.Get()), ChooseFileRequestCode);
	}

	private void HandleResult(int requestCode, global::Android.App.Result resultCode,
		Intent data)
	{
		MainActivity mainActivity = default;
		if (requestCode == ChooseFileRequestCode)
		{
			// A cancelled pick gives no data, so nothing is imported, but the handler still
			// unsubscribes.
			if (data?.Data != null)
				Importer.ImportSharedUri(data.Data);

			mainActivity = (MainActivity)ActivityHolder.Get();
			mainActivity.ActivityResult -= HandleResult;
		}
	}
}
