/*
 * Reads and writes license rows for one application through the EF Core context, and every lookup
 * is scoped by application id. GetAllAsync builds one filtered query step by step and hands it to
 * the paging helper. FindAsync is the shared lookup that SaveAsync and DeleteAsync call first, so
 * both act on the row it returns. SaveAsync inserts when that lookup finds nothing and otherwise
 * copies fields onto the found row, while DeleteAsync only flags the row; each write ends with a
 * single SaveChangesAsync call.
 */
using LinqKit;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.Framework.DB;
using GALREVAN.LicenseService.Business.Models;
using GALREVAN.LicenseService.DB;
using GALREVAN.LicenseService.Entities;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace GALREVAN.LicenseService.Business
{
    public class LicenseEntityRepository : ILicenseEntityRepository
    {
        private readonly LicenseDbContext _dbContext;

        public LicenseEntityRepository(LicenseDbContext dataContext)
        {
            _dbContext = dataContext;
        }

        public virtual async Task<Pagination<LicenseEntity>> GetAllAsync(Guid applicationId, LicenseQueryModel queryModel)
        {
            // Defaults are written back into the caller's model, so a request with no paging
            // values is served as page 1 of 20 and the caller sees those values afterwards.
            queryModel.PageSize = queryModel.PageSize ?? 20;
            queryModel.CurrentPage = queryModel.CurrentPage ?? 1;

            // Rows of other applications and soft-deleted rows are excluded first; every later
            // filter narrows this query with AND.
            var query = _dbContext.LicenseEntities.Where(q =>
                q.ApplicationId == applicationId &&
                q.IsDeleted == false);

            // filter
            if (!string.IsNullOrWhiteSpace(queryModel.FullTextSearch))
            {
                var keyword = queryModel.FullTextSearch;
                // A row matches when this single keyword is a substring of any of these six
                // columns.
                query = query.Where(q => q.Name.Contains(keyword) ||
                    q.Code.Contains(keyword) ||
                    q.Email.Contains(keyword) ||
                    q.ResPartnerName.Contains(keyword) ||
                    q.Ref.Contains(keyword) ||
                    q.LicenseKey.Contains(keyword));
            }

            if (queryModel.ListTextSearch != null && queryModel.ListTextSearch.Any())
            {
                var predicate = PredicateBuilder.New<LicenseEntity>();
                foreach (var keyword in queryModel.ListTextSearch)
                {
                    // Keywords are joined with OR, so for ["ab", "cd"] a row passes if any column
                    // contains "ab" or any column contains "cd"; the combined predicate is then
                    // ANDed with the rest of the query.
                    predicate = predicate.Or(q => q.Name.Contains(keyword) ||
                        q.Code.Contains(keyword) ||
                        q.Email.Contains(keyword) ||
                        q.ResPartnerName.Contains(keyword) ||
                        q.Ref.Contains(keyword) ||
                        q.LicenseKey.Contains(keyword));
                }

                query = query.Where(predicate);
            }

            //- Đối tác
            if (queryModel.ResPartnerId != Guid.Empty)
            {
                // ResPartnerId is not nullable, so an unset value is Guid.Empty and this filter is
                // skipped.
                query = query.Where(q => q.ResPartnerId.Equals(queryModel.ResPartnerId));
            }

            //- Thời gian hiệu lực
            if (queryModel.StartTimeFrom != null || queryModel.StartTimeTo != null)
            {
                // hiệu lực từ
                var from = queryModel.StartTimeFrom ?? new DateTime(1983, 10, 20);
                // If only one bound is given, the other falls back to a fixed far date, so
                // StartTimeFrom alone keeps every row starting on or after it; both bounds are
                // inclusive.
                var to = queryModel.StartTimeTo ?? new DateTime(2083, 10, 20);
                query = query.Where(q => q.StartTime >= from && q.StartTime <= to);
            }

            if (queryModel.EndTimeFrom != null || queryModel.EndTimeTo != null)
            {
                // hiệu lực đến
                var from = queryModel.EndTimeFrom ?? new DateTime(1983, 10, 20);
                var to = queryModel.EndTimeTo ?? new DateTime(2083, 10, 20);
                // Same scheme for EndTime, applied on its own, so when both ranges are set a row
                // must satisfy both.
                query = query.Where(q => q.EndTime >= from && q.EndTime <= to);
            }

            // sorting
            var sort = string.Empty;
            // An empty sort or "-LastModifiedOnDate" orders by creation date, newest first, and
            // passes an empty sort string on; any other value goes to GetPagedAsync unchanged,
            // with no ordering applied here.
            if (string.IsNullOrWhiteSpace(queryModel.Sort) || queryModel.Sort.Equals("-LastModifiedOnDate"))
            {
                query = query.OrderByDescending(x => x.CreatedOnDate);
            }
            else
            {
                sort = queryModel.Sort;
            }

            return await query.GetPagedAsync(queryModel.CurrentPage.Value, queryModel.PageSize.Value, sort);
        }

        /// <summary>
        /// IsDeleted is not checked, so a soft-deleted row is still returned; a row of another
        /// application is not.
        /// </summary>
        public virtual async Task<LicenseEntity> FindAsync(Guid applicationId, Guid id)
        {
            return await _dbContext.LicenseEntities
                .FirstOrDefaultAsync(x => x.ApplicationId == applicationId && x.Id == id);
        }

        public virtual async Task<LicenseEntity> SaveAsync(Guid applicationId, LicenseEntity license, Guid actorId)
        {
            var exist = await FindAsync(applicationId, license.Id);

            if (exist == null)
            {
                exist = license;

                // An empty id gets a fresh Guid, while a given id is kept, so a caller may choose
                // the key of a new row.
                if (exist.Id == Guid.Empty) exist.Id = Guid.NewGuid();

                // A caller-supplied creation date is kept and only a missing one becomes the
                // current UTC time; the application id always comes from the argument, not from
                // the entity.
                exist.CreatedOnDate = license.CreatedOnDate == null ? DateTime.UtcNow : license.CreatedOnDate;

                exist.ApplicationId = applicationId;
                exist.CreatedByUserId = actorId;
                exist.LastModifiedByUserId = actorId;
                exist.LastModifiedOnDate = DateTime.UtcNow;

                await _dbContext.LicenseEntities.AddAsync(exist);
            }
            else
            {
                // Only the fields below are copied from the incoming license; LicenseKey,
                // IsDeleted, ApplicationId and the creation fields of the stored row stay as they
                // are.
                exist.Code = license.Code;
                exist.Name = license.Name;
                exist.Email = license.Email;
                exist.ProductCodes = license.ProductCodes;

                exist.ResPartnerId = license.ResPartnerId;
                exist.ResPartnerName = license.ResPartnerName;
                exist.Ref = license.Ref;

                exist.MaxUserLimit = license.MaxUserLimit;
                exist.StartTime = license.StartTime;
                exist.EndTime = license.EndTime;
                exist.IPLimit = license.IPLimit;

                exist.LastModifiedOnDate = DateTime.UtcNow;
                exist.LastModifiedByUserId = actorId;

                _dbContext.LicenseEntities.Update(exist);
            }

            await _dbContext.SaveChangesAsync();
            // The returned object is the stored instance from either branch, not necessarily the
            // one passed in.
            return exist;
        }

        public virtual async Task<LicenseEntity> DeleteAsync(Guid applicationId, Guid id, Guid actorId)
        {
            // FindAsync returns null for an unknown id, and so does this.
            var license = await FindAsync(applicationId, id);
            if (license == null) return null;
            // The row is only flagged, not removed; because FindAsync ignores IsDeleted, deleting
            // it again still succeeds and refreshes the modification stamp.
            license.IsDeleted = true;
            license.LastModifiedOnDate = DateTime.UtcNow;
            license.LastModifiedByUserId = actorId;

            _dbContext.LicenseEntities.Update(license);
            await _dbContext.SaveChangesAsync();
            return license;
        }
    }
}
