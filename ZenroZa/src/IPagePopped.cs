/// <summary>
/// Contract exposing one parameterless callback, OnPagePopped, which returns nothing.
/// </summary>
internal interface IPagePopped
{
    void OnPagePopped();
}
