/*
 * Checks the service's listing, saving and key-data rules directly, over the real repository,
 * model factory, generator and validator and one context on a temporary SQLite file. Save stores a
 * minimal entity and lets a test adjust fields first, and Names joins a page's names in order so
 * that each assertion covers both filtering and order. CreatedOnDate values are set explicitly so
 * that the default newest-first order is predictable.
 */
using GALREVAN.License.Core;
using GALREVAN.LicenseService.Business;
using GALREVAN.LicenseService.Business.ModelFactories;
using GALREVAN.LicenseService.Business.Models;
using GALREVAN.LicenseService.DB;
using GALREVAN.LicenseService.Entities;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace GALREVAN.LicenseService.Tests
{
    /// <summary>
    /// The rules that the jobs rest on, through the service over the real repository, factory,
    /// generator and validator and a SQLite file.
    /// </summary>
    public class LicenseRulesTests : IDisposable
    {
        private static readonly Guid App = Guid.NewGuid();
        private static readonly Guid Actor = Guid.NewGuid();
        private readonly string _file = Path.GetTempFileName();
        private readonly LicenseDbContext _db;
        private readonly LicenseEntityService _service;

        public LicenseRulesTests()
        {
            // The service and the direct reads in the save test share this one context.
            _db = new LicenseDbContext(new DbContextOptionsBuilder<LicenseDbContext>().UseSqlite($"Data Source={_file}").Options);
            _db.Database.EnsureCreated();
            // Both get the secret "s", so keys the service makes pass its own validation.
            _service = new LicenseEntityService(new LicenseEntityRepository(_db), new LicenseDataValidator("s"),
                new LicenseDataGenerator("s"), new LicenseModelFactory());
        }

        public void Dispose()
        {
            _db.Dispose();
            SqliteConnection.ClearAllPools();
            File.Delete(_file);
        }

        private Task<LicenseResponseModel> Save(string name, Action<LicenseEntity> set = null, Guid? app = null)
        {
            // ProductCodes is JSON text, as the entity stores it; app defaults to the shared App.
            var license = new LicenseEntity { Name = name, ProductCodes = "[\"A\"]" };
            set?.Invoke(license);
            return _service.SaveAsync(app ?? App, license, Actor);
        }

        private async Task<string> Names(LicenseQueryModel query)
        {
            var page = await _service.GetAllAsync(App, query);
            return string.Join(",", page.Content.Select(x => x.Name));
        }

        [Fact]
        public async Task Listing_ScopesToTheApplicationAndLeavesOutDeleted()
        {
            await Save("a");
            await Save("b", app: Guid.NewGuid());
            var deleted = await Save("c");
            await _service.DeleteAsync(App, deleted.Id.Value, Actor);

            // "b" belongs to another application and "c" is deleted, so only "a" remains.
            Assert.Equal("a", await Names(new LicenseQueryModel()));
        }

        [Fact]
        public async Task Listing_SearchesTheTextColumns()
        {
            await Save("kw1", x => x.CreatedOnDate = new DateTime(2020, 1, 6));
            await Save("n2", x => { x.Code = "kw"; x.CreatedOnDate = new DateTime(2020, 1, 5); });
            await Save("n3", x => { x.Email = "kw"; x.CreatedOnDate = new DateTime(2020, 1, 4); });
            await Save("n4", x => { x.ResPartnerName = "kw"; x.CreatedOnDate = new DateTime(2020, 1, 3); });
            await Save("n5", x => { x.Ref = "kw"; x.CreatedOnDate = new DateTime(2020, 1, 2); });
            await Save("n6", x => { x.LicenseKey = "kw"; x.CreatedOnDate = new DateTime(2020, 1, 1); });
            await Save("other", x => x.CreatedOnDate = new DateTime(2019, 1, 1));

            // The keyword matches the Name, Code, Email, ResPartnerName, Ref and LicenseKey
            // columns, and results come newest CreatedOnDate first.
            Assert.Equal("kw1,n2,n3,n4,n5,n6", await Names(new LicenseQueryModel { FullTextSearch = "kw" }));
            // A whitespace-only search acts as no search, so all seven rows count.
            Assert.Equal(7, (await _service.GetAllAsync(App, new LicenseQueryModel { FullTextSearch = " " })).TotalRecords);
            // A row matches when any listed term matches: "oth" finds "other" and "n2" finds n2,
            // and n2 comes first because it was created in 2020 and "other" in 2019.
            Assert.Equal("n2,other", await Names(new LicenseQueryModel { ListTextSearch = new List<string> { "oth", "n2" } }));
        }

        [Fact]
        public async Task Listing_FiltersByPartnerAndDateRanges()
        {
            var partner = Guid.NewGuid();
            await Save("early", x => { x.StartTime = new DateTime(2020, 1, 1); x.EndTime = new DateTime(2021, 1, 1); x.CreatedOnDate = new DateTime(2020, 1, 2); });
            await Save("late", x => { x.StartTime = new DateTime(2024, 1, 1); x.EndTime = new DateTime(2025, 1, 1); x.ResPartnerId = partner; x.CreatedOnDate = new DateTime(2020, 1, 1); });

            // An empty partner id applies no partner filter.
            Assert.Equal("early,late", await Names(new LicenseQueryModel { ResPartnerId = Guid.Empty }));
            Assert.Equal("late", await Names(new LicenseQueryModel { ResPartnerId = partner }));
            Assert.Equal("late", await Names(new LicenseQueryModel { StartTimeFrom = new DateTime(2022, 1, 1) }));
            // The bound is inclusive: early starts exactly on 2020-01-01 and is kept.
            Assert.Equal("early", await Names(new LicenseQueryModel { StartTimeTo = new DateTime(2020, 1, 1) }));
            Assert.Equal("early", await Names(new LicenseQueryModel { EndTimeTo = new DateTime(2022, 1, 1) }));
            // Start no later than 2022 and end no earlier than 2022: early ends in 2021 and late
            // starts in 2024, so nothing matches.
            Assert.Equal("", await Names(new LicenseQueryModel { StartTimeTo = new DateTime(2022, 1, 1), EndTimeFrom = new DateTime(2022, 1, 1) }));
        }

        [Fact]
        public async Task Listing_SortsAndPages()
        {
            await Save("b", x => x.CreatedOnDate = new DateTime(2020, 1, 1));
            await Save("c", x => x.CreatedOnDate = new DateTime(2022, 1, 1));
            await Save("a", x => x.CreatedOnDate = new DateTime(2021, 1, 1));

            var query = new LicenseQueryModel();
            // Without a sort the order is c (2022), a (2021), b (2020), which is newest
            // CreatedOnDate first.
            Assert.Equal("c,a,b", await Names(query));
            // GetAllAsync writes the defaults back into the query it was given.
            Assert.Equal((20, 1), (query.PageSize.Value, query.CurrentPage.Value));
            Assert.Equal("c,a,b", await Names(new LicenseQueryModel { Sort = "-LastModifiedOnDate" }));
            Assert.Equal("a,b,c", await Names(new LicenseQueryModel { Sort = "+Name" }));

            var page = await _service.GetAllAsync(App, new LicenseQueryModel { Sort = "-Name", PageSize = 2, CurrentPage = 2 });
            // "-Name" orders c,b,a, and page 2 of size 2 skips (2-1)*2 = 2 rows, leaving "a";
            // TotalRecords counts all 3 matches, not just the page.
            Assert.Equal((3, 2, 2, "a"), (page.TotalRecords, page.CurrentPage, page.PageSize, page.Content.Single().Name));
        }

        [Fact]
        public async Task Saving_InsertsWithAuditFieldsAndUpdatesOnlyTheListedFields()
        {
            var created = new DateTime(2020, 5, 5);
            var inserted = await Save("a", x => { x.CreatedOnDate = created; x.LicenseKey = "key"; });
            // An entity saved with an empty Id is given a new one.
            Assert.NotEqual(Guid.Empty, inserted.Id.Value);
            Assert.Equal(created, inserted.CreatedOnDate);
            var fresh = await Save("b");
            Assert.True(fresh.CreatedOnDate > DateTime.UtcNow.AddMinutes(-1));

            var updated = await Save("renamed", x => { x.Id = inserted.Id.Value; x.Code = "C"; x.LicenseKey = "other"; });
            // AsNoTracking reads the row from the database instead of returning the tracked
            // instance, so it shows what was persisted.
            var stored = await _db.LicenseEntities.AsNoTracking().SingleAsync(x => x.Id == inserted.Id.Value);
            // Name and Code change on update, but LicenseKey, CreatedOnDate and CreatedByUserId
            // keep their inserted values.
            Assert.Equal(("renamed", "C", "key", created, Actor), (stored.Name, stored.Code, stored.LicenseKey, stored.CreatedOnDate.Value, stored.CreatedByUserId.Value));
            Assert.Equal("key", updated.LicenseKey);
        }

        [Fact]
        public void KeyData_CleansTheNameAndJoinsTheProductCodes()
        {
            var factory = new LicenseModelFactory();

            var data = factory.ConvertToLicenseData(new LicenseEntity { Name = " Pro-2 ", ProductCodes = "[\"ACC\",\"HR\"]" });
            // Surrounding spaces and the "-2" are dropped, and the JSON code list becomes
            // comma-separated text.
            Assert.Equal(("Pro", "ACC,HR"), (data.Name, data.ProductCodes));
            // Vietnamese marks are removed from the name.
            Assert.Equal("Phan mem Ke toan", factory.ConvertToLicenseData(new LicenseEntity { Name = "Phần mềm Kế toán", ProductCodes = "[]" }).Name);
            var request = new LicenseRequestModel { ProductCodes = new List<string> { "POS", "INV" } };
            // The request-model overload joins its list of codes the same way.
            Assert.Equal("POS,INV", factory.ConvertToLicenseData(request).ProductCodes);
        }
    }
}
