/*
 * Entity Framework Core context for the app's eight tables. Program registers it with SQLite, so
 * each request gets its own instance. By EF Core convention each table takes the name of its DbSet
 * property, for example tbl_Paziresh.
 */
using Laser_Operation_Management_Asp.net_core.Models;
using Microsoft.EntityFrameworkCore;

namespace Laser_Operation_Management_Asp.net_core.Class
{
    public class ApplicationDbContext : DbContext
    {
        public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options) : base(options)
        {
        }

        public DbSet<User> tbl_Users { get; set; }
        public DbSet<Device> tbl_Device { get; set; }
        public DbSet<brand> tbl_brand { get; set; }
        public DbSet<client> tbl_client { get; set; }
        public DbSet<Paziresh> tbl_Paziresh { get; set; }
        public DbSet<Hazine> tbl_Hazine { get; set; }
        public DbSet<SystemSmsSetting> tbl_SystemSmsSetting { get; set; }
        public DbSet<SmsSettings> tbl_SmsSettings { get; set; }
    }
}
