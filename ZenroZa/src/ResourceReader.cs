/*
 * Reads text resources embedded in the assembly and builds URLs for paths.
 */
using System;
using System.IO;
using System.Reflection;
using MelteNex.XF.Interfaces;

class ResourceReader : IResourceReader
{
	public string ReadResource(string path)
	{
		// Slashes and backslashes become dots to follow manifest resource naming, so "a/b.txt"
		// becomes the prefix plus "a.b.txt".
		path = string.Concat(StringResources.Lookup(20521), path.Replace('/', '.').Replace('\\', '.'));
		Assembly assembly = GetType().Assembly;

		string text;
		using (Stream stream = assembly.GetManifestResourceStream(path))
		{
			// An unknown name returns null rather than throwing an exception.
			if (stream == null)
				return null;
			using (StreamReader streamReader = new StreamReader(stream))
				text = streamReader.ReadToEnd();
		}
		return text;
	}

	public string GetBaseUrl()
	{
		return StringResources.Lookup(20490);
	}

	public string GetBaseUrl(string path)
	{
		path = path.Replace('.', '/').Replace('\\', '/');
		return StringResources.Lookup(20499) + path + StringResources.Lookup(20600);
	}
}
