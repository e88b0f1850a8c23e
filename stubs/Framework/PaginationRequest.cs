// Stand-in for the maker's library GALREVAN.Framework, which can't be had: the members this project calls.
using System.Collections.Generic;

namespace GALREVAN.Framework.Common
{
    public class PaginationRequest
    {
        public int? PageSize { get; set; }
        public int? CurrentPage { get; set; }
        public string FullTextSearch { get; set; }
        public List<string> ListTextSearch { get; set; }
        public string Sort { get; set; }
    }
}
