// Stand-in for the maker's library GALREVAN.Framework, which can't be had: the members this project calls.
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using GALREVAN.Framework.Common.Responses;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.Framework.DB
{
    public static class QueryableExtensions
    {
        /// <summary>
        /// Sort is a comma-separated list of property names, '-' before a name for descending and '+'
        /// or nothing for ascending; an empty sort keeps the order the query already has.
        /// </summary>
        public static async Task<Pagination<T>> GetPagedAsync<T>(this IQueryable<T> query, int currentPage, int pageSize, string sort)
        {
            var totalRecords = await query.CountAsync();
            if (!string.IsNullOrWhiteSpace(sort))
            {
                var ordering = sort.Split(',').Select(s => s.Trim()).Select(s =>
                    s.StartsWith('-') ? s.Substring(1) + " descending" : s.TrimStart('+'));
                query = query.OrderBy(string.Join(", ", ordering));
            }

            var page = new Pagination<T>(totalRecords, currentPage, pageSize);
            page.Content = await query.Skip((currentPage - 1) * pageSize).Take(pageSize).ToListAsync();
            return page;
        }
    }
}
