/// <summary>
/// Mutable value type holding two public integers, copied whole on every assignment.
/// </summary>
internal struct IntPair
{
    public int First;
    public int Second;
}
