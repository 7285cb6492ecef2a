namespace Daldevel.Server.ApiWrapper.Paging
{
    /// <summary>
    /// One page of a list the server pages.
    /// </summary>
    public class PagedResult<T>
    {
        public IEnumerable<T> Data { get; set; }

        public int TotalCount { get; set; }
    }

    /// <summary>
    /// Which page to ask for; sent as the query.
    /// </summary>
    public class PagingParameters
    {
        public int PageNumber { get; set; } = 1;

        public int PageSize { get; set; }
    }
}
