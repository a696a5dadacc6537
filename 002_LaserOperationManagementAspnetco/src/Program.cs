/*
 * Sets up MVC with views, a SQLite ApplicationDbContext from the DefaultConnection connection
 * string, and check_Admin_Acsess and check_license, each scoped to the request.
 */
using Laser_Operation_Management_Asp.net_core.Class;
using Microsoft.EntityFrameworkCore;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllersWithViews();
builder.Services.AddDbContext<ApplicationDbContext>(o => o.UseSqlite(builder.Configuration.GetConnectionString("DefaultConnection")));
builder.Services.AddHttpContextAccessor();
builder.Services.AddScoped<check_Admin_Acsess>();
builder.Services.AddScoped<check_license>();

var app = builder.Build();
// With the default controller and action, "/" reaches install/Index.
app.MapControllerRoute("default", "{controller=install}/{action=Index}/{id?}");
app.Run();
