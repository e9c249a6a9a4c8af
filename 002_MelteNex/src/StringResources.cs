using System.Globalization;

/// <summary>
/// The text table behind these ids is not part of this code; each id stands for itself.
/// </summary>
public static class StringResources
{
    public static string Lookup(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
