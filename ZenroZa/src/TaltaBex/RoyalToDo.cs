namespace TaltaBex
{
    public class RoyalToDo : RoyalBase
    {
        public int Status { get => Get(RoyalToDoStatus.Open); set => Set(value); }
    }
}
