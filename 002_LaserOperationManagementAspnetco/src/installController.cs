/*
 * Handles first-run setup. IndexAsync makes sure the database schema exists and shows the setup
 * form only while the users table is empty. Otherwise it sends the visitor to the dashboard.
 * confirmAccount, open to anonymous callers, creates the first user with a hashed password and
 * adds one default row each for the SMS settings tables. It then sets login cookies. Once any user
 * exists, both actions redirect instead of changing data, so setup can complete only once.
 */
using Laser_Operation_Management_Asp.net_core.Models;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Authentication.Cookies;
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using System.Security.Cryptography;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;
using Newtonsoft.Json;
using System.IO.Compression;
using Laser_Operation_Management_Asp.net_core.Class;
using Microsoft.AspNetCore.Identity;

namespace Laser_Operation_Management_Asp.net_core.Controllers
{
    public class installController : Controller
    {
        private readonly ApplicationDbContext db;
        private readonly check_Admin_Acsess _Admin_Acsess;
        private readonly IWebHostEnvironment _env;
        private readonly IConfiguration _configuration;
        public installController(check_Admin_Acsess check_Admin, IWebHostEnvironment env , ApplicationDbContext _db
            ,IConfiguration configuration)
        {
            _Admin_Acsess = check_Admin;
            _env = env;
            db = _db;
            _configuration = configuration;
        }
        public async Task<IActionResult> IndexAsync()
        {
            try
            {
                // EnsureCreatedAsync returns true only when it had to create the database. Both
                // branches then run the same user check, so the result depends only on whether
                // tbl_Users has a row.
                bool isCreate = await db.Database.EnsureCreatedAsync();
                if (isCreate)
                {
                
                    var user = db.tbl_Users.FirstOrDefault();
                    if (user == null)
                    {
                        return View();
                    }
                    else
                    {
                        return Redirect("/admin/dashboard");
                    }
                }
                else
                {

                    var user = db.tbl_Users.FirstOrDefault();
                    if (user == null)
                    {
                        return View();
                    }
                    else
                        return Redirect("/admin/dashboard");
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as an unreachable database, is shown as plain text with the
                // exception message rather than as a view.
                return Content("❌ خطا در ساخت دیتابیس: " + ex.Message);
            }
     
        }


        [HttpPost]
        [AllowAnonymous]
        public async Task<IActionResult> confirmAccount(string  firstName  , string lastName  , string pass ,string name , string noeMarkaz ,string userName1 , string address, string markazPhone , string namMashinMoredAlaghe, string namAvalinMoalem )
        {
            // This emptiness check is the only gate on the anonymous endpoint. After the first
            // successful call, every later call redirects to login.
            var user = db.tbl_Users.FirstOrDefault();
            if (user == null)
            {
                // The password is trimmed before hashing, so leading and trailing spaces are not
                // part of the stored hash. PasswordHasher is given a null user instance.
                var hash = new PasswordHasher<User>().HashPassword(null, pass.Trim());
                // userName, namMashinMoredAlaghe and namAvalinMoalem are trimmed. The other fields
                // are stored as posted, with noeMarkaz saved as noeSenf and name saved as
                // nameKasboKar.
                db.tbl_Users.Add(new User()
                {
                    firstName = firstName,
                    lastName= lastName,
                    pass = hash,
                    noeSenf = noeMarkaz,
                    nameKasboKar = name,
                    userName = userName1.Trim(),
                    CreatedAt = DateTime.Now,
                    address = address,
                    markazPhone = markazPhone,
                    namMashinMoredAlaghe = namMashinMoredAlaghe.Trim(),
                    namAvalinMoalem = namAvalinMoalem.Trim(),
                    isActive = true

                });

                // Both SMS notification flags start as true.
                db.tbl_SystemSmsSetting.Add(new SystemSmsSetting()
                {
                    ersalLinkeRahgiri = true,
                    taghyirVazeiat = true
                });

                db.tbl_SmsSettings.Add(new SmsSettings()
                {
                    ApiKey = ""
                });

                // One SaveChanges commits the user and both settings rows together.
                db.SaveChanges();
                var response = HttpContext.Response;
                // The pass cookie holds the password hash, not the plain password. Both cookies
                // last 29 days, are HttpOnly, and are marked Secure only when the current request
                // is HTTPS.
                response.Cookies.Append("pass", hash, new CookieOptions { Expires = DateTimeOffset.Now.AddDays(29), HttpOnly = true, Secure = Request.IsHttps });
                response.Cookies.Append("username", userName1, new CookieOptions { Expires = DateTimeOffset.Now.AddDays(29), HttpOnly = true, Secure = Request.IsHttps });
                return Json(new { success = true, message = "اطلاعات ثبت شد" });
            }
            else
            {
                return Redirect("/admin/login");
            }

        }






    }




}
