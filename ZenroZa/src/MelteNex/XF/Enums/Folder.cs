namespace MelteNex.XF.Enums
{
    public enum Folder
    {
        HTML
    }
}
