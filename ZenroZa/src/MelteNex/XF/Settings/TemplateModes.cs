/*
 * Three template modes, implicitly numbered 0, 1 and 2 in order.
 */
namespace MelteNex.XF.Settings
{
    public enum TemplateModes
    {

        CreateTemplateFile,
        ExecuteURI,
        Other
    }
}
