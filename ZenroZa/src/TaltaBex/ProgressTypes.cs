namespace TaltaBex
{
    public enum ProgressTypes
    {
        ModulExecution
    }
}
