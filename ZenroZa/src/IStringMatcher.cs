/// <summary>
/// Contract for testing a text string against a pattern, giving a true or false result.
/// </summary>
internal interface IStringMatcher
{
    bool Matches(string text, string pattern);
}
