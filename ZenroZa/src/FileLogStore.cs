using TaltaBex;
using MelteNex.XF.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using XLabs.Ioc;

internal class FileLogStore : RoyalLogStoreBase
{
    private const string FileExtension = ".rtsl";
    private const string FileTimestampFormat = "yyyyMMddHHmmss";
    private const string FileUniqueValueFormat = "({0})";
    private string mFilename;
    private string mPath;

    private LoggingMode mAutoClearMode;
    private LoggingUnit mAutoClearUnit;
    private int mAutoClearValue;

    private LoggingMode mAutoSaveMode;
    private LoggingUnit mAutoSaveUnit;
    private int mAutoSaveValue;

    private int mAutoSaveEntriesAdded;
    private DateTime mLastLoggerSave;
    private int mAutoClearEntriesAdded;
    private DateTime mLastLoggerClear;
    private RoyalLogEntry mLastSavedEntry;
    private RoyalLogEntry mFileStartEntry;
    private IFileOperations mFilesystem;

    /// <summary>
    /// Each read goes back to the file for the current FullFilename.
    /// </summary>
    public override List<RoyalLogEntry> SavedEntries => LoadSavedEntries();

    /// <summary>
    /// Gets or sets the prefix for the log filename.
    /// </summary>
    public string Filename
    {
        get { return mFilename; }
        set { mFilename = value; }
    }

    /// <summary>
    /// Gets or sets the path for the log file.
    /// </summary>
    public string Path
    {
        get { return mPath; }
        set { mPath = value; }
    }

    /// <summary>
    /// Gets or sets the mode for automatically clearing the log.
    /// </summary>
    public LoggingMode AutoClearMode
    {
        get { return mAutoClearMode; }
        set { mAutoClearMode = value; }
    }

    /// <summary>
    /// Gets or sets the unit for interpreting the AutoClearValue.
    /// </summary>
    public LoggingUnit AutoClearUnit
    {
        get { return mAutoClearUnit; }
        set { mAutoClearUnit = value; }
    }

    /// <summary>
    /// Gets or sets the AutoClear value.
    /// </summary>
    public int AutoClearValue
    {
        get { return mAutoClearValue; }
        set { mAutoClearValue = value; }
    }

    /// <summary>
    /// Gets or sets the mode for automatically saving the log.
    /// </summary>
    public LoggingMode AutoSaveMode
    {
        get { return mAutoSaveMode; }
        set { mAutoSaveMode = value; }
    }

    /// <summary>
    /// Gets or sets the unit for interpreting the AutoSaveValue.
    /// </summary>
    public LoggingUnit AutoSaveUnit
    {
        get { return mAutoSaveUnit; }
        set { mAutoSaveUnit = value; }
    }

    /// <summary>
    /// Gets or sets the AutoSave value.
    /// </summary>
    public int AutoSaveValue
    {
        get { return mAutoSaveValue; }
        set { mAutoSaveValue = value; }
    }

    /// <summary>
    /// Gets the calculated full filename.
    /// </summary>
    public string FullFilename { get; private set; }

    public FileLogStore()
    {
        this.AutoClearMode = LoggingMode.Never;
        this.AutoClearUnit = LoggingUnit.None;
        this.AutoClearValue = 0;

        this.AutoSaveMode = LoggingMode.Never;
        this.AutoSaveUnit = LoggingUnit.None;
        this.AutoSaveValue = 0;

        this.Filename = StringResources.Lookup(125583);
        this.Path = string.Empty;

        this.mAutoSaveEntriesAdded = 0;
        // The minute threshold counts from construction until the first save.
        this.mLastLoggerSave = DateTime.Now;
        this.mAutoClearEntriesAdded = 0;
        this.mLastLoggerClear = DateTime.Now;
        this.mLastSavedEntry = null;

        this.mFilesystem = Resolver.Resolve<IFileOperations>();
    }

    public override bool Add(RoyalLogEntry entry)
    {
        // Make sure that we have something to add.
        if (false == base.Add(entry))
            return false;

        // Entries is shared; additions and clears hold its SyncRoot.
        lock ((Entries as ICollection).SyncRoot)
        {
            Entries.Add(entry);
        }

        RaiseLogEntryAdded(entry);

        // Increase the number of added entries.
        this.mAutoSaveEntriesAdded++;
        this.mAutoClearEntriesAdded++;

        Save();

        return true;
    }

    public override void Clear()
    {
        // Without a last saved entry, the next new file starts from the first entry in the list.
        mLastSavedEntry = null;

        lock ((Entries as ICollection).SyncRoot)
        {
            Entries.Clear();
        }
    }

    public override void Save(bool terminating)
    {
        // Do we need to save?
        if (false == ShouldSave(terminating))
            return;

        // Do we need to start a new file?
        bool clearAlways = ShouldClear(terminating);

        // Determine the file name.
        if (string.IsNullOrWhiteSpace(FullFilename) || clearAlways)
        {
            DetermineFullFilename();
        }

        if (clearAlways)
        {
            mAutoClearEntriesAdded = 0;
            mLastLoggerClear = DateTime.Now;
        }

        // Write the data to a file.
        WriteEntries(clearAlways);
    }

    /// <summary>
    /// Determines whether an automatic action is due.
    /// </summary>
    /// <returns>True, if the action should be performed now, false otherwise.</returns>
    private bool ShouldTrigger(bool terminating, LoggingMode mode, LoggingUnit unit, int threshold)
    {
        return ShouldTrigger(terminating, mode, unit, threshold, mAutoSaveEntriesAdded, mLastLoggerSave);
    }

    private bool ShouldTrigger(bool terminating, LoggingMode mode, LoggingUnit unit, int threshold, int entriesAdded, DateTime lastTime)
    {
        // OnExit fires only while terminating. OnExitOr also fires on its unit threshold. Every
        // other mode never fires.
        if (((mode == LoggingMode.OnExit) || (mode == LoggingMode.OnExitOr)) && terminating)
            return true;

        if (mode != LoggingMode.OnExitOr)
            return false;

        switch (unit)
        {
            case LoggingUnit.LogEntries:
                // Clear and save each compare against their own counter. The save counter is reset
                // only after a successful write, the clear counter when a new file is started.
                if (entriesAdded >= threshold)
                    return true;
                break;

            case LoggingUnit.Minutes:
                // Measured from construction or from the last successful write or new file. A
                // threshold of 0 fires on every check.
                if (DateTime.Now.Subtract(lastTime).TotalMinutes >= threshold)
                {
                    return true;
                }
                break;
        }

        return false;
    }

    private bool ShouldClear(bool terminating)
    {
        return ShouldTrigger(terminating, AutoClearMode, AutoClearUnit, AutoClearValue, mAutoClearEntriesAdded, mLastLoggerClear);
    }

    private bool ShouldSave(bool terminating)
    {
        return ShouldTrigger(terminating, AutoSaveMode, AutoSaveUnit, AutoSaveValue);
    }

    /// <summary>
    /// Determines the full filename including the path.
    /// </summary>
    private void DetermineFullFilename()
    {
        string path = Path;
        string filename = Filename;

        // Add timestamps if necessary.
        if (AutoClearMode != LoggingMode.Never)
        {
            // Names resolve only to the second, so two new files in the same second would collide.
            // The unique suffix below covers that.
            string timestamp = DateTime.Now.ToString(FileTimestampFormat);
            if (filename.EndsWith(FileExtension))
            {
                filename = filename.Substring(0, filename.Length - 4) + timestamp + FileExtension;
            }
            else
            {
                filename += (timestamp + FileExtension);
            }
        }

        // Add path, if present.
        string fullName = System.IO.Path.Combine(path, filename);

        // Append a unique filename, if necessary.
        if (AutoClearMode != LoggingMode.Never)
        {
            fullName = DetermineUniqueFilename(fullName);
        }

        FullFilename = fullName;
    }

    /// <summary>
    /// Check whether a full name has already been used and create a unique one in such case.
    /// </summary>
    /// <param name="filename">The (full) filename.</param>
    /// <returns>The original name, if it is unused, otherwise a unique name.</returns>
    private string DetermineUniqueFilename(string filename)
    {
        if (false == mFilesystem.Exists(filename))
            return filename;

        // Split filename and extension.
        if (true == System.IO.Path.HasExtension(filename))
        {
            // The placeholder goes before the extension, so "a.rtsl" becomes "a({0}).rtsl".
            filename = filename.Insert(filename.LastIndexOf(System.IO.Path.GetExtension(filename)), FileUniqueValueFormat);
        }
        else
        {
            filename = filename + FileUniqueValueFormat;
        }

        return EnumerateUniqueFilename(filename);
    }

    /// <summary>
    /// Determines the next unique filename using a binary search approach.
    /// </summary>
    /// <remarks>
    /// The application can be closed at any time. Instead of iterating linearly through each unique filename, we do a binary search
    /// for values to save time.
    /// </remarks>
    /// <param name="filename">The filename format to check.</param>
    /// <returns>The filename with an applicable suffix.</returns>
    private string EnumerateUniqueFilename(string filename)
    {
        // Try (n) first.
        string initial = string.Format(filename, 1);
        // Formatting must change the name. Otherwise it holds no placeholder and no number can
        // make it unique.
        if (initial == filename)
            throw new ArgumentException(StringResources.Lookup(125688), StringResources.Lookup(125481));

        if (false == mFilesystem.Exists(initial))
            return initial;

        // Handle all other (n).
        int range = 1;
        int start = 2;

        // Determine a range: Double the value until we found a success case.
        while (true == mFilesystem.Exists(string.Format(filename, start)))
        {
            range = start;
            start *= 2;
        }

        // Binary search between the success bounds.
        while (start != (range + 1))
        {
            int middle = (start + range) / 2;
            if (mFilesystem.Exists(string.Format(filename, middle)))
            {
                range = middle;
            }
            else
            {
                start = middle;
            }
        }

        return string.Format(filename, start);
    }

    /// <summary>
    /// Writes the log data to a file.
    /// </summary>
    /// <param name="startNewFile">Indicates whether a new file has been started.</param>
    private void WriteEntries(bool startNewFile)
    {
        string filename = FullFilename;

        try
        {
            IList<RoyalLogEntry> savedEntries = null;
            if (AutoClearMode == LoggingMode.Never)
            {
                // Without auto clearing, the file always holds all entries.
                savedEntries = Entries;
            }
            else
            {
                if (mFileStartEntry == null)
                {
                    savedEntries = Entries;
                }
                else
                {
                    // Don't save already auto-cleared entries.
                    int from = 0;
                    // A new file starts right after the last written entry. Otherwise the current
                    // file is rewritten from its own first entry. IndexOf gives -1 for an entry no
                    // longer in the list, which makes the new-file case start at 0.
                    if (true == startNewFile)
                    {
                        from = (mLastSavedEntry != null) ? (Entries.IndexOf(mLastSavedEntry) + 1) : 0;
                    }
                    else
                    {
                        from = (mFileStartEntry != null) ? Entries.IndexOf(mFileStartEntry) : 0;
                    }

                    // A negative start means the file's first entry is gone, for example after
                    // Clear. The whole list is then written.
                    if (from >= 0)
                    {
                        int length = Entries.Count - from;
                        savedEntries = Entries.GetRange(from, length);
                    }
                    else
                    {
                        savedEntries = Entries;
                    }
                }
            }

            if (savedEntries.Count > 0)
            {
                // Remembers where the current file begins, so later saves rewrite that file from
                // the same entry.
                mFileStartEntry = savedEntries[0];
            }

            if (savedEntries.Count > 0)
            {
                XmlSerializer serializer = new XmlSerializer(savedEntries.GetType());
                using (var writer = new StringWriter())
                {
                    serializer.Serialize(writer, savedEntries);

                    // The file is replaced with the full selection each time, not appended to.
                    mFilesystem.WriteAllText(filename, writer.ToString());
                }

                // Reached only after a successful write. After a failure the counter keeps
                // growing, so the next trigger retries.
                mAutoSaveEntriesAdded = 0;

                // Save the last saved element.
                if (savedEntries.Count > 0)
                {
                    mLastLoggerSave = DateTime.Now;
                    mLastSavedEntry = savedEntries[savedEntries.Count - 1];
                }
            }
        }
        catch (Exception ex)
        {
            // The error entry goes straight into the list. This skips Add, so it raises no event,
            // does not count toward thresholds and starts no nested save.
            lock ((Entries as ICollection).SyncRoot)
            {
                Entries.Add(new RoyalLogEntry() { Details = string.Format(StringResources.Lookup(125473), ex.Message), Message = string.Format(StringResources.Lookup(125498), filename), Severity = RoyalLogEntry.Severities.Error });
            }
        }
    }

    /// <summary>
    /// Retrieve log data from a file.
    /// </summary>
    /// <returns>The collection of read log entries, or a collection with an error log entry.</returns>
    private List<RoyalLogEntry> LoadSavedEntries()
    {
        // Determine file name and open a file.
        string fullName = FullFilename;
        List<RoyalLogEntry> result = new List<RoyalLogEntry>();
        try
        {
            string input = mFilesystem.ReadAllText(fullName);

            // DTDs are prohibited and no resolver is set, so the reader fetches no external
            // entities.
            XmlSerializer deserializer = new XmlSerializer(typeof(List<RoyalLogEntry>));
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (var reader = new StringReader(input))
            using (var xmlReader = XmlReader.Create(reader, settings))
            {
                result = (List<RoyalLogEntry>)deserializer.Deserialize(xmlReader);
            }
        }
        catch (Exception ex)
        {
            lock ((Entries as ICollection).SyncRoot)
            {
                Entries.Add(new RoyalLogEntry() { Details = string.Format(StringResources.Lookup(125446), ex.Message), Message = string.Format(StringResources.Lookup(125459), fullName), Severity = RoyalLogEntry.Severities.Error });
            }
        }
        return result;
    }
}
