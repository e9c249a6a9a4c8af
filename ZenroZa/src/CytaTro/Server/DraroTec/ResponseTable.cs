namespace CytaTro.Server.DraroTec;

public static class ResponseTable
{
    public static class TableNames
    {
        public const string Table = SharedUtils.DATATABLE_RESULT;
    }
}
