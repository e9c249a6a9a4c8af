/*
 * Keeps log entries in a single text file, one JSON object per line. Add appends through the
 * resolved IFileOperations, but only after the base store accepts the entry. SavedEntries rereads
 * and parses every line on each access, and Clear deletes the file. The file location is
 * LogFilePath combined with LogFileName, which default to an empty path and "Log.txt".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

using Newtonsoft.Json;

using TaltaBex;

using MelteNex.XF.Interfaces;

namespace MelteNex.XF.Helpers
{
	/// <summary>
	/// Class for a log store, that writes all log entries direct to a log file.
	/// </summary>
	public class RoyalLogStoreDirectFile : RoyalLogStoreBase
	{
		private string logFileName;
		private string logFilePath;
		private IFileOperations fileOperations;
		#region Properties
		/// <summary>
		/// Gets or sets the log file name
		/// </summary>
		public string LogFileName
		{
			get { return logFileName; }
			set { logFileName = value; }
		}

		/// <summary>
		/// Gets or sets the log file path
		/// </summary>
		public string LogFilePath
		{
			get { return this.logFilePath; }
			set { this.logFilePath = value; }
		}
		#endregion
		#region Constructor
		public RoyalLogStoreDirectFile()
		{
			LogFileName = "Log.txt";
			LogFilePath = string.Empty;
			// The file operations come from the XLabs IoC resolver, so an IFileOperations
			// implementation must be registered before this constructor runs.
			this.fileOperations = XLabs.Ioc.Resolver.Resolve<IFileOperations>();
		}
		#endregion
		#region Overrides
		public override List<RoyalLogEntry> SavedEntries
		{
			// Nothing is cached; each access reads the whole file again.
			get { return ReadEntries(); }
		}

		/// <summary>
		/// Adds an entry to this log store.
		/// </summary>
		/// <param name="logEntry"></param>
		public override bool Add(RoyalLogEntry logEntry)
		{
			// Only entries the base store accepts are written and announced.
			if (!base.Add(logEntry))
				return false;

			WriteEntry(logEntry);
			RaiseLogEntryAdded(logEntry);

			return true;
		}

		/// <summary>
		/// Clears all log entries for all logger.
		/// </summary>
		public override void Clear()
		{
			// Deletes the whole file, so entries from every logger are removed at once; an absent
			// file leaves nothing to do.
			if (this.fileOperations.Exists(LogFileFullName))
			{
				this.fileOperations.Delete(LogFileFullName);
			}
		}
		#endregion
		#region Public implementation
		private static T Deserialize<T>(string value)
		{
			if (!string.IsNullOrWhiteSpace(value))
			{
				var @string = value.Trim();
				// The first non-blank character picks the format: '{' parses JSON, '<' parses XML,
				// and anything else, including blank input, yields default(T).
				if (@string[0] == '{')
				{
					return JsonConvert.DeserializeObject<T>(@string);
				}

				if (@string[0] == '<')
				{
					var xmlSerializer = new XmlSerializer(typeof(T));
					var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
					using (var stringReader = new StringReader(value))
					using (var xmlReader = XmlReader.Create(stringReader, settings))
					{
						return (T)xmlSerializer.Deserialize(xmlReader);
					}
				}
			}

			return default(T);
		}

		private static string Serialize<T>(T value)
		{
			return JsonConvert.SerializeObject(value);
		}
		public string LogFileFullName
		{
			get { return Path.Combine(LogFilePath, LogFileName); }
		}
		#endregion
		#region Private implementation
		private void WriteEntry(RoyalLogEntry logEntry)
		{
			// Any exception from opening or writing is swallowed, so a failed write loses the
			// entry without reaching the caller.
			try
			{
				using (var streamWriter = this.fileOperations.AppendText(LogFileFullName))
				{
					var sourceJson = Serialize<RoyalLogEntry>(logEntry);
					// Tab escapes and literal tabs become spaces. The lookbehind and the
					// even-backslash group skip an escaped backslash followed by t, so \t becomes
					// a space while \\t is left unchanged.
					sourceJson = Regex.Replace(sourceJson, @"(?<!\\)((?:\\\\)*)\\t", "$1 ").Replace("\t", " ").Replace("\t", " ");

					streamWriter.WriteLine(sourceJson);
				}
			}
			catch (Exception)
			{
			}
		}

		private List<RoyalLogEntry> ReadEntries()
		{
			var list = new List<RoyalLogEntry>();
            
			var array = this.fileOperations.ReadAllLines(LogFileFullName);
			var i = 0;
			while (i < array.Length)
			{
				var text = array[i];

				try
				{
                    // Turns the two-character sequence backslash-n into a real newline before
                    // parsing. Lines that throw or parse to null are skipped, so one bad line does
                    // not drop the rest.
                    var logEntry = Deserialize<RoyalLogEntry>(text.Replace("\\n", "\n"));
                    if (logEntry != null)
					{
						list.Add(logEntry);
					}
				}
				catch (Exception)
				{
				}

				i++;
			}

			return list;
		}
		#endregion
	}
}
