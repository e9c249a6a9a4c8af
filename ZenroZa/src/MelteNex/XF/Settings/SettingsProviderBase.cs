using TaltaBex;
using MelteNex.XF.Helpers;
using MelteNex.XF.Providers;
using MelteNex.XF.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;
using XLabs.Ioc;
using Xamarin.Forms;

namespace MelteNex.XF.Settings
{
  public abstract class SettingsProviderBase
  {
    /// <summary>Own list of Types that are used for de/serializing settings. Can be used in derived classes to add additional Types that are used derived SettingsData classed.</summary>
    public static HashSet<Type> AdditionalSerializableTypes = new HashSet<Type>();

    private bool isInited;

    private SettingsData _UserData;
    /// <summary>SettingsData-class with the saved user-settings</summary>
    public SettingsData UserData
    {
      get { return _UserData; }
      private set
      {
        _UserData = value;
      }
    }
    /// <summary>Remembered document passwords by document name</summary>
    public PasswordCache PasswordCache => new PasswordCache(UserData.CachedPasswords);

    public static class SettingsKeys
    {
      public const string OPTION_SEARCH_FUZZY = nameof(OPTION_SEARCH_FUZZY);
    }

    /// <summary>True when the option is in its default state (fuzzy search: no exact search)</summary>
    public bool IsDefaultSetting(string key)
    {
      return key == SettingsKeys.OPTION_SEARCH_FUZZY && !UserData.ExactSearch;
    }

    /// <summary>Standard-templates for DataTypes from ressources</summary>
    private List<TemplateEntry> _SystemTemplates;
    public List<TemplateEntry> SystemTemplates
    {
      get { return _SystemTemplates; }
      set { _SystemTemplates = value; }
    }

    /// <summary>Loads templates, settings and documents and shows the release notes if needed</summary>
    public async Task Init()
    {
      string newVersion = null;
      if (!isInited)
      {
        // Set before the loading steps, so if one of them throws, later calls skip the loading and
        // go straight to the release-note part.
        isInited = true;

        // get List of System-Templates from ressources
        LoadSystemTemplates();

        // get data from Storage
        UserData = ReadData();

        if (UserData == null)
        {
          UserData = new SettingsData();
          // Marks a first run, which makes the version comparison below be skipped.
          newVersion = "Welcome";

          AppLog.Log("New Settings created", severity:RoyalLogEntry.Severities.Information);
        }

        // Set before the open event is tracked, so that event already follows the stored
        // crash-report choice.
        AnalyticsService.Get().Enabled = UserData.SendCrashReports;

        // Track open
        AnalyticsService.Get().TrackEvent("APP", "OPEN", AppNameProvider.Get());

        // Configure log-level from settings
        SetLogLevel(UserData.LogLevel);

        // Failed entries are collected first and removed in a second pass, because removing them
        // inside the first loop would change the collection it is enumerating.
        List<ProviderEntryBase> lassoExpandedEntries = new List<ProviderEntryBase>();

        // load documents
        foreach (ProviderEntryBase xpe in UserData.ProviderEntries)
        {
          if (xpe.Provider.LoadDocument(xpe) == null)
          {
            // remember documents that could not be loaded
            lassoExpandedEntries.Add(xpe);
          }
        }

        if (lassoExpandedEntries.Count > 0)
        {
          // show Error-Message
          
          StringBuilder entriesWithError = new StringBuilder("Following documents are not available anymore and will be deleted:");

          foreach (ProviderEntryBase ex in lassoExpandedEntries)
          {
            UserData.ProviderEntries.Remove(ex);
            entriesWithError.AppendLine(string.Format("'{0}'", ex));
          }

          AppLog.Log(string.Format("History-Entries ({0}) deleted", lassoExpandedEntries.Count), entriesWithError.ToString(), "History-Entry removed", severity:RoyalLogEntry.Severities.Information);
        }
      }

      // read additional documents from overriding classes 
      await LoadOtherDocuments();

      // Init can run more than once. Only the block above is guarded; the lines from
      // LoadOtherDocuments on run on every call.
      if (newVersion == null)
      {
        if ((Helpers.Version)UserData.ReleaseNotesShown < AppVersionProvider.Get())
        {
          newVersion = "Version Label";
        }
      }

      string oldVersion = UserData.ReleaseNotesShown;
      UserData.ReleaseNotesShown = AppVersionProvider.Get().ToString();

      Write();

      await ShowMessage.ReleaseNotes(oldVersion, UserData.ReleaseNotesShown, newVersion);
    }

    protected virtual Task LoadOtherDocuments()
    {
      return Task.CompletedTask;
    }

    /// <summary>Loads the standard templates from the ressources</summary>
    private void LoadSystemTemplates()
    {
      string str = ReadSystemTemplates();
      // An empty resource leaves SystemTemplates as it was, which may still be null.
      if (!string.IsNullOrEmpty(str))
      {
        if (SystemTemplates == null)
          SystemTemplates = new List<TemplateEntry>();
        else
          SystemTemplates.Clear();

        XDocument outerRow = XDocument.Parse(str);

        TemplateEntry[] nodes = outerRow.Element(Config.AppTitle).Element("Items").Elements().Select(a => new TemplateEntry(a, Device.RuntimePlatform)).ToArray();
        
        foreach (XElement element in outerRow.Element(Config.AppTitle).Element("Templates").Elements())
        {
          string templateName = element.Attribute("type").Value;
          XAttribute platformAtrribute = element.Attribute("platform");
          if (platformAtrribute != null)
          {
            // This is a substring test. A value listing several platforms matches each one it
            // contains. A template with no platform attribute applies everywhere.
            if (!platformAtrribute.Value.Contains(Device.RuntimePlatform)) continue;
          }
          // SingleOrDefault throws if two parsed items share the same id. The order of the
          // Templates section sets the order of SystemTemplates, and GetTemplate's fallback
          // depends on that order.
          var tmp = nodes.SingleOrDefault(a => IdExtractor.Get(a) == templateName);
          if (tmp != null)
          {          
            SystemTemplates.Add(tmp);
          }
        }
      }
    }

    private static string ReadSystemTemplates()
    {
      string dateien;

      // GetManifestResourceStream returns null for a missing resource, and the StreamReader below
      // then throws.
      System.IO.Stream str = typeof(TemplateEntry).GetTypeInfo().Assembly.GetManifestResourceStream(Config.LibraryNamespace + ".res.Templates.xml");

      using (StreamReader streamReader = new StreamReader(str))
      {
        dateien = streamReader.ReadToEnd();
      }

      return dateien;
    }

    public abstract SettingsData ReadData();

    // Save SettingsData for next Start
    public abstract void WriteData();

    // Save SettingsData for next Start
    public void Write()
    {
      WriteData();
    }

    /// <summary>Cleares all saved passwords</summary>
    public void ClearPasswords()
    {
      CachedPasswordsReader.Get(UserData).Clear();

      foreach (DallaRex cdoc in Resolver.Resolve<RoyalStore>().DallaRexs)
      {
        cdoc.Password = string.Empty;
        cdoc.PasswordOld = string.Empty;
      }

      // write SettingsData
      Write();

      // Raised after the cleared passwords are written.
      UserData.RaiseProviderEntryChanged(new ProviderEntryChangedEventArgs() { ChangeType = ProviderEntryChangedEventArgs.ChangeTypes.Unknown });
    }

    /// <summary>Resets current SettingsData by replacing with a new SettingsData-instance</summary>
    public void ResetAll()
    {
      // Iterates a copy because RemoveProviderEntry changes ProviderEntries.
      foreach (ProviderEntryBase xpe in UserData.ProviderEntries.ToList())
      {
        UserData.RemoveProviderEntry(xpe);
      }

      // write new SettingsData
      UserData = new SettingsData();
      Write();
    }    

    /// <summary>Sets the log-level to a specific level</summary>
    /// <param name="logLevel">Log-level as string</param>
    internal void SetLogLevel(string logLevel)
    {
      RoyalLogEntry.Severities severity;
      // A null or unknown stored value falls back to Warning. The check below then writes the
      // corrected name back to the settings.
      if (!Enum.TryParse(logLevel, out severity))
      {
        severity = RoyalLogEntry.Severities.Warning;
      }

      LogStoreFactory.Get().LoggingLevel = severity;

      if (UserData.LogLevel != severity.ToString())
      {
        AppLog.Log(string.Format("LogLevel changed to {0}", severity), severity:RoyalLogEntry.Severities.Information);

        // save new LogLevel to Settings
        UserData.LogLevel = severity.ToString();
        Write();
      }
    }

    /// <summary>Sets SendCrashReports</summary>
    /// <param name="sendCrashReports">SendCrashReports as bool</param>
    internal void SetSendCrashReports(bool sendCrashReports)
    {
      UserData.SendCrashReports = sendCrashReports;
      AnalyticsService.Get().Enabled = UserData.SendCrashReports;
      Write();
    }

    /// <summary>Sets Exact-Search-preference</summary>
    /// <param name="exactSearch">ExactSearch as bool</param>
    internal void SetExactSearch(bool exactSearch)
    {
      UserData.ExactSearch = exactSearch;
      Write();
    }

    /// <summary>Returns preferred TemplateEntry for provided object type</summary>
    public TemplateEntry GetTemplate(string objectType)
    {
      // get selected template for type
      string selectedType = string.Empty;

      foreach (string texti in UserData.DefaultTemplates)
      {
        if (texti.StartsWith(objectType + ";"))
        {
          selectedType = texti.Split(';')[1];
          break;
        }
      }

      // find corrosponding TemplateEntry
      TemplateEntry nr = null;

      if (selectedType != string.Empty)
      {
        // Matches by id first, then by display name. System templates come before custom ones, and
        // the first match wins.
        nr = SystemTemplates.Concat(UserData.UserTemplates).FirstOrDefault(s => s.ObjectType == objectType && IdExtractor.Get(s) == selectedType) ??
                               SystemTemplates.Concat(UserData.UserTemplates).FirstOrDefault(s => s.ObjectType == objectType && DisplayNameExtractor.Get(s) == selectedType);
      }

      // if there is none found, get first one that fits
      if (nr == null)
      {
        // The fallback searches only system templates. It returns null if none exist for the type.
        return SystemTemplates.FirstOrDefault(s=> s.ObjectType == objectType);
      }
      else
      {
        return nr;
      }
    }

    /// <summary>Returns preferred TemplateEntry for provided connection</summary>
    public TemplateEntry GetTemplate(RoyalConnection connection) 
    {
      return GetTemplate(connection.ObjectType);
    }

    /// <summary>Sets preferred TemplateEntry for defined type</summary>
    public void SetTemplate(string objectType, TemplateEntry template)
    {
      // clear old
      string oldTemplate = String.Empty;

      foreach (string templatei in UserData.DefaultTemplates)
      {
        // Entries are stored as "objectType;templateId". Only the first matching entry is
        // replaced.
        if (templatei.StartsWith(objectType + ";"))
        {
          oldTemplate = templatei;
          break;
        }
      }

      if (!string.IsNullOrWhiteSpace(oldTemplate))
        UserData.DefaultTemplates.Remove(oldTemplate);

      // Save new
      UserData.DefaultTemplates.Add(objectType + ";" + IdExtractor.Get(template));
    }

    /// <summary>Copies a Template and adds it to the custom templates</summary>
    public TemplateEntry CopyTemplate(TemplateEntry origin)
    {
      TemplateEntry target = origin.Copy(SystemTemplates.Concat(UserData.UserTemplates));

      UserData.UserTemplates.Add(target);

      return target;
    }

    private XmlSerializer _xmlSerializer;

    /// <summary>
    /// Built once, on first use. Types added to AdditionalSerializableTypes after that are ignored,
    /// so derived classes must register them before the first read or write.
    /// </summary>
    private XmlSerializer XmlSerializer
    {
      get
      {
        if (_xmlSerializer == null)
          _xmlSerializer = new XmlSerializer(typeof(SettingsData), AdditionalSerializableTypes.ToArray());

        return _xmlSerializer;
      }
    }

    public string XmlSerialize(SettingsData data)
    {
      using (StringWriter writer = new StringWriter())
      {
        XmlSerializer.Serialize(writer, data);
        
        return writer.ToString();
      }
    }
    
    public SettingsData XmlDeserialize(string data)
    {
      using (TextReader reader = new StringReader(data))
        return (SettingsData)XmlSerializer.Deserialize(reader);
    }

  }
}
