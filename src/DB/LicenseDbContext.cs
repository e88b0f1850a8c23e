/*
 * Entity Framework context with a single table of license entities; Program supplies its SQLite
 * options.
 */
using GALREVAN.LicenseService.Entities;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.LicenseService.DB
{
    public class LicenseDbContext : DbContext
    {
        public LicenseDbContext(DbContextOptions<LicenseDbContext> options) : base(options)
        {
        }

        public DbSet<LicenseEntity> LicenseEntities { get; set; }
    }
}
