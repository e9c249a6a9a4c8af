using System.IO;
using MelteNex.XF.Interfaces;

namespace MelteNex.XF.Settings
{
  /// <summary>Keeps the SettingsData as XML in the storage folder of the file operations</summary>
  public class SettingsProvider : SettingsProviderBase
  {
    private readonly IFileOperations files;

    private string FileName => Path.Combine(files.DocumentDir, "Settings.xml");

    public SettingsProvider(IFileOperations files)
    {
      this.files = files;
    }

    public override SettingsData ReadData()
    {
      return files.Exists(FileName) ? XmlDeserialize(files.ReadAllText(FileName)) : null;
    }

    public override void WriteData()
    {
      files.WriteAllText(FileName, XmlSerialize(UserData));
    }
  }
}
