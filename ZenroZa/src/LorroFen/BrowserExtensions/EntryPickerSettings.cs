/*
 * Enumerations for browser-extension autofill: the fill mode and the lookup result state.
 */
namespace LorroFen.BrowserExtensions
{
    public enum AutoFillMode
    {
        UnselectableLabel = -1,
        ReplaceValue = 0,
        Click = 1,
        Focus = 2,
    }

    public enum AutoFillResultStates
    {
        NotFound = 0,
        Found = 1,
        Clickable = 2,
    }
}
