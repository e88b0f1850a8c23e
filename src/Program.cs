/*
 * Wires the service together: an SQLite context from the "License" connection string, a repository
 * and service per request, and a key generator and validator built from one secret. It then
 * creates the schema and serves the controllers.
 */
using GALREVAN.License.Core;
using GALREVAN.LicenseService.Business;
using GALREVAN.LicenseService.Business.ModelFactories;
using GALREVAN.LicenseService.DB;
using Microsoft.EntityFrameworkCore;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddDbContext<LicenseDbContext>(options => options.UseSqlite(builder.Configuration.GetConnectionString("License")));
// Scoped, so that GenerateKeyAsync's find and save share one DbContext.
builder.Services.AddScoped<ILicenseEntityRepository, LicenseEntityRepository>();
builder.Services.AddScoped<ILicenseEntityService, LicenseEntityService>();
builder.Services.AddSingleton<ILicenseModelFactory, LicenseModelFactory>();
// Generator and validator get this same secret, so keys made here pass validation here.
var secret = builder.Configuration["License:Secret"];
builder.Services.AddSingleton(new LicenseDataGenerator(secret));
builder.Services.AddSingleton(new LicenseDataValidator(secret));
builder.Services.AddControllers();

var app = builder.Build();

// The context is scoped, so it is resolved inside a scope; EnsureCreated builds the tables from
// the model if they are missing.
using (var scope = app.Services.CreateScope())
{
    scope.ServiceProvider.GetRequiredService<LicenseDbContext>().Database.EnsureCreated();
}

app.MapControllers();
app.Run();
