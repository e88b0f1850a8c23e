/*
 * Drives the running program over HTTP, with each test on its own temporary SQLite file. The
 * factory swaps the "License" connection string for that file, every request carries one random
 * X-User-Id, and all routes use a random application id. Each test covers one job end to end: save
 * and find, search, delete, and key generation with validation.
 */
using System.Net;
using System.Net.Http.Json;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.LicenseService.Business.Models;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Data.Sqlite;
using Xunit;

namespace GALREVAN.LicenseService.Tests
{
    /// <summary>
    /// One test a job, through the started program over a temporary SQLite file.
    /// </summary>
    public class LicenseApiTests : IDisposable
    {
        private readonly string _file = Path.GetTempFileName();
        private readonly WebApplicationFactory<Program> _factory;
        private readonly HttpClient _client;
        private readonly string _licenses = $"api/v1/applications/{Guid.NewGuid()}/licenses";

        public LicenseApiTests()
        {
            _factory = new WebApplicationFactory<Program>().WithWebHostBuilder(builder =>
                builder.UseSetting("ConnectionStrings:License", $"Data Source={_file}"));
            _client = _factory.CreateClient();
            // Sent on every request, this header supplies the actor id for saves, deletes and key
            // generation.
            _client.DefaultRequestHeaders.Add("X-User-Id", Guid.NewGuid().ToString());
        }

        public void Dispose()
        {
            _factory.Dispose();
            // Pooled SQLite connections can keep the file open, so the pools are cleared before
            // the file is deleted.
            SqliteConnection.ClearAllPools();
            File.Delete(_file);
        }

        /// <summary>
        /// The request has no Id, so each call inserts a new license; EnsureSuccessStatusCode
        /// throws on any non-2xx answer.
        /// </summary>
        private async Task<LicenseResponseModel> Save(string name)
        {
            var request = new LicenseRequestModel { Code = "C1", Name = name, ProductCodes = new List<string> { "ACC", "HR" } };
            var response = await _client.PostAsJsonAsync(_licenses, request);
            return await response.EnsureSuccessStatusCode().Content.ReadFromJsonAsync<LicenseResponseModel>();
        }

        private async Task<List<LicenseResponseModel>> List(string query = "")
        {
            return (await _client.GetFromJsonAsync<Pagination<LicenseResponseModel>>(_licenses + query)).Content;
        }

        [Fact]
        public async Task SaveThenFind()
        {
            var saved = await Save("Alpha");

            var found = await _client.GetFromJsonAsync<LicenseResponseModel>($"{_licenses}/{saved.Id}");
            Assert.Equal(("Alpha", "C1"), (found.Name, found.Code));
        }

        [Fact]
        public async Task ListWithAQuery()
        {
            await Save("Alpha");
            await Save("Beta");

            // Only "Beta" contains "Bet", so the search leaves exactly one row.
            Assert.Equal("Beta", (await List("?FullTextSearch=Bet")).Single().Name);
        }

        [Fact]
        public async Task DeleteLeavesItOutOfTheList()
        {
            var saved = await Save("Alpha");

            (await _client.DeleteAsync($"{_licenses}/{saved.Id}")).EnsureSuccessStatusCode();
            Assert.Empty(await List());
            // The deleted license still answers 200 when fetched by id, while deleting an unknown
            // id gives 404.
            Assert.Equal(HttpStatusCode.OK, (await _client.GetAsync($"{_licenses}/{saved.Id}")).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await _client.DeleteAsync($"{_licenses}/{Guid.NewGuid()}")).StatusCode);
        }

        [Fact]
        public async Task GenerateKeyThenValidateIt()
        {
            // The name "Pro-2" is chosen so that its cleaned form "Pro" shows up in the key's
            // terms.
            var saved = await Save("Pro-2");

            (await _client.PostAsync($"{_licenses}/{saved.Id}/key", null)).EnsureSuccessStatusCode();
            var key = (await _client.GetFromJsonAsync<LicenseResponseModel>($"{_licenses}/{saved.Id}")).LicenseKey;
            // Base64 keys can hold '+', '/' and '=', which would be mangled in a raw query string.
            var terms = await _client.GetFromJsonAsync<LicenseResponseModel>($"api/v1/licenses/validate?licenseKey={Uri.EscapeDataString(key)}");
            Assert.Equal("Pro", terms.Name);
            Assert.Equal(new[] { "ACC", "HR" }, terms.ProductCodes);

            // Swapping the fourth character changes the base64 payload before the '.', so the
            // decoded JSON no longer matches its HMAC signature, the validator returns null and
            // the endpoint answers 400.
            var changed = key.Substring(0, 3) + (key[3] == 'A' ? 'B' : 'A') + key.Substring(4);
            var response = await _client.GetAsync($"api/v1/licenses/validate?licenseKey={Uri.EscapeDataString(changed)}");
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            // Generating a key for an unknown id reaches the service's null case and gives 404.
            Assert.Equal(HttpStatusCode.NotFound, (await _client.PostAsync($"{_licenses}/{Guid.NewGuid()}/key", null)).StatusCode);
        }

        [Fact]
        public async Task FindUnknownIsNotFound()
        {
            var response = await _client.GetAsync($"{_licenses}/{Guid.NewGuid()}");
            Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
        }
    }
}
