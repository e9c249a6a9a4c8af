namespace MelteNex.XF.Interfaces
{
    /// <summary>
    /// Service QueryDataService to start queries and cancel asynchronous querying
    /// </summary>
    public interface IQueryDataService
    {
        /// <summary>
        /// Both members return void, so results and the outcome of a cancel must arrive some other
        /// way.
        /// </summary>
        void IssueQueryCommand();
        void CancelRequest();
    }
}
