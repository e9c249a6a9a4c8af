/*
 * Composes an email by handing an intent to another app and reports back through a task. Send
 * fills the intent with recipients, subject, body and optional copies. It writes each attachment
 * to a cache file exposed through a FileProvider URI, subscribes ReturnFromApp to the main
 * activity's result event and starts the activity. The task completes when that result arrives,
 * and the cache files are then deleted. If building or starting fails, the error is logged, the
 * handler is removed and a failure string is returned at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using AndroidX.Core.Content;
using MelteNex.XF.Android;
using MelteNex.XF.Interfaces;
using TaltaBex;

internal class MailSender : IEmailService
{
	private const int SendRequestCode = 10002;
	private readonly IFileOperations fileOperations;
	/// <summary>
	/// Replaced on every Send, so only the latest send's task is completed by ReturnFromApp.
	/// </summary>
	private TaskCompletionSource<string> sendCompletion;
	private IFileOperations FileOperations => fileOperations;
	/// <summary>
	/// Holds the paths written by CreateFile until CleanUpFiles deletes them after the result or
	/// after a failure.
	/// </summary>
	private List<string> tempFiles = new List<string>();

	public MailSender(IFileOperations fileOperations)
	{
		this.fileOperations = fileOperations;
	}

	public bool CanSend => true;

	public async Task<string> Send(string recipient, string subject, string body,
		bool sendIsHtml = false,
		Attachment[] attachments = null,
		string[] ccAddresses = null,
		string[] bccAddresses = null)
	{
		return await Send(new[] { recipient }, subject, body, sendIsHtml, attachments, ccAddresses, bccAddresses);
	}

	public Task<string> Send(string[] recipients, string subject, string body,
		bool sendIsHtml = false,
		Attachment[] attachments = null,
		string[] ccAddresses = null,
		string[] bccAddresses = null)
	{
		MainActivity activityResult = null;
		try
		{
			// No attachments or one attachment selects one action, and two or more select another.
			string action = attachments == null || attachments.Length <= 1
				? StringResources.Lookup(22101)
				: StringResources.Lookup(20926);
			Intent intent = new Intent(action);

			intent.PutExtra(StringResources.Lookup(20776), recipients);
			intent.PutExtra(StringResources.Lookup(20882), subject);
			intent.PutExtra(StringResources.Lookup(20942), body);
			intent.SetType(StringResources.Lookup(20977));
			if (ccAddresses != null)
				intent.PutExtra(StringResources.Lookup(20789), ccAddresses);
			if (bccAddresses != null)
				intent.PutExtra(StringResources.Lookup(20765), bccAddresses);

			if (attachments != null)
			{
				if (attachments.Length > 0)
				{
					Android.Net.Uri[] uris = attachments.Select(CreateFile).ToArray();
					// A single URI goes in as one value and several go in as an array, both under
					// the same key.
					switch (uris.Length)
					{
						case 1:
							intent.PutExtra(StringResources.Lookup(20836), uris[0]);
							break;
						default:
							intent.PutExtra(StringResources.Lookup(20836), uris);
							break;
					}
				}
			}
			sendCompletion = new TaskCompletionSource<string>();

			activityResult = (MainActivity)ActivityHolder.Get();

			// Delegates with the same target and method compare equal, so the new Action passed to
			// -= later removes this subscription.
			activityResult.ActivityResult += new Action<int, Result, Intent>(ReturnFromApp);
			activityResult.StartActivityForResult(intent, SendRequestCode);

			return sendCompletion.Task;
		}
		catch (Exception ex)
		{
			AppLog.Log(StringResources.Lookup(20800), null, null, TaltaBex.RoyalLogEntry.Severities.Error, null, ex, StringResources.Lookup(20821), StringResources.Lookup(20648), 78);
			if (activityResult != null)
				activityResult.ActivityResult -= new Action<int, Result, Intent>(ReturnFromApp);
			CleanUpFiles();
			return Task.FromResult(StringResources.Lookup(20673));
		}
	}

	private void ReturnFromApp(int requestCode, Result resultCode, Intent data)
	{
		if (requestCode == SendRequestCode)
		{
			MainActivity activityResult = (MainActivity)ActivityHolder.Get();
			activityResult.ActivityResult -= new Action<int, Result, Intent>(ReturnFromApp);

			// The result code is not checked, so a cancelled send completes with the same string.
			sendCompletion.SetResult(StringResources.Lookup(20678));
			CleanUpFiles();
		}
	}

	private Android.Net.Uri CreateFile(Attachment a)
	{
		Context context = ActivityHolder.Get();

		string filePath = System.IO.Path.Combine(ActivityHolder.Get().CacheDir.AbsolutePath, AttachmentNamer.Get(a));

		FileOperations.WriteAllBytes(filePath, AttachmentReader.Read(a));
		tempFiles.Add(filePath);

		Java.IO.File file = new Java.IO.File(filePath);

		return FileProvider.GetUriForFile(context, string.Concat(context.ApplicationContext.PackageName, StringResources.Lookup(20699)), file);
	}

	private void CleanUpFiles()
	{
		foreach (string file in tempFiles)
		{
			FileOperations.Delete(file);
		}

		tempFiles.Clear();
	}
}
