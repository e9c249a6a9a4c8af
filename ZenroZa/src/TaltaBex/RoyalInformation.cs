namespace TaltaBex
{
    public class RoyalInformation : RoyalBase
    {
    }
}
