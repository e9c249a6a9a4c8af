using System.Collections.Generic;
using System.Linq;

namespace MelteNex.XF.Settings
{
  public static class IdExtractor
  {
    public static string Get(TemplateEntry template) => template.Id;
  }

  public static class DisplayNameExtractor
  {
    public static string Get(TemplateEntry template) => template.DisplayName;
  }

  public static class CachedPasswordsReader
  {
    public static List<string> Get(SettingsData data) => data.CachedPasswords;
  }

  /// <summary>Remembered document passwords, kept in SettingsData.CachedPasswords as "name TAB password"</summary>
  public class PasswordCache
  {
    private readonly List<string> entries;

    public PasswordCache(List<string> entries)
    {
      this.entries = entries;
    }

    public string this[string name]
    {
      get => entries.FirstOrDefault(e => e.StartsWith(name + "\t"))?.Substring(name.Length + 1);
      set
      {
        entries.RemoveAll(e => e.StartsWith(name + "\t"));
        entries.Add(name + "\t" + value);
      }
    }
  }
}
