namespace MelteNex.XF.Views.Common
{
    public interface IXamlComponent
    {
    }
}
