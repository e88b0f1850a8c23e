// Stand-in for the maker's library GALREVAN.Framework, which can't be had: the members this project calls.
using System.Collections.Generic;

namespace GALREVAN.Framework.Common.Responses
{
    public class Pagination<T>
    {
        public Pagination(int totalRecords, int currentPage, int pageSize)
        {
            TotalRecords = totalRecords;
            CurrentPage = currentPage;
            PageSize = pageSize;
        }

        public int TotalRecords { get; set; }
        public int CurrentPage { get; set; }
        public int PageSize { get; set; }
        public List<T> Content { get; set; }
    }
}
