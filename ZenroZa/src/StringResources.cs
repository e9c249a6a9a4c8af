using System.Globalization;

/// <summary>
/// Each id stands for itself.
/// </summary>
public static class StringResources
{
    public static string Lookup(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
