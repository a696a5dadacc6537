/*
 * Runs the admin area: login against a stored password hash, a dashboard, monthly cost totals by
 * Persian calendar month, logout, password reset through two recovery answers, account editing and
 * license storage. Several actions first await check_Admin_Acsess.IsAdminOkAsync and, when it is
 * false, redirect to /admin/login or return a failure JSON. The account, account-edit and license
 * actions act on the first row of tbl_Users in the injected ApplicationDbContext, saving changes
 * at once.
 */
using Laser_Operation_Management_Asp.net_core.Class;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Data;

namespace Laser_Operation_Management_Asp.net_core.Controllers
{
    public class AdminController : Controller
    {
        private readonly ApplicationDbContext db;
		private readonly check_Admin_Acsess _Admin_Acsess;
		public AdminController(check_Admin_Acsess check_Admin, ApplicationDbContext _db)
		{
			_Admin_Acsess = check_Admin;
			db = _db;
		}
		/// <summary>
		/// Renders nothing itself; it only sends the visitor to the login page or the dashboard
		/// according to the access check.
		/// </summary>
		public async Task<IActionResult> IndexAsync()
		{
			if (!(await _Admin_Acsess.IsAdminOkAsync()))
			{
				return Redirect("/admin/login");
			}
			return Redirect("/admin/dashboard");
		}

		#region Log in

		[HttpGet]
		[AllowAnonymous]
		public IActionResult Login()
		{
			return View();
		}

		[HttpPost]
		[AllowAnonymous]
		public async Task<IActionResult> Login(string userName, string pass)
		{
			// Only the submitted name is trimmed; it is compared exactly with the stored userName,
			// which myAccount saves trimmed.
			var user = db.tbl_Users.FirstOrDefault(x => x.userName == userName.Trim());
			// Any result other than Failed counts as a match, so a hash reported as
			// SuccessRehashNeeded still logs in, and nothing is rehashed or saved.
			if (user != null && new PasswordHasher<Models.User>().VerifyHashedPassword(user, user.pass, pass.Trim()) != PasswordVerificationResult.Failed)
			{
				var option = new CookieOptions();
				option.Expires = DateTime.Now.AddDays(29d);
				option.HttpOnly = true;
				option.Secure = Request.IsHttps;
				// Both cookies share the options above: they last 29 days, are HttpOnly, and are
				// Secure only when the request came over HTTPS; the stored hash and the untrimmed
				// name are written.
				Response.Cookies.Append(key: "pass", user.pass, option);
				Response.Cookies.Append(key: "username", userName, option);
				return Json(new { success = true, message = "وارد شدید" });
			}
			return Json(new { success = false, message = "نام کاربری یا رمز عبور اشتباه است" });
		}

		#endregion

		public async Task<IActionResult> dashboard()
        {
			if (!(await _Admin_Acsess.IsAdminOkAsync()))
            {
                return Redirect("/admin/login");
            }
            return View();
        }

		public async Task<JsonResult> GetMonthlyData()
		{
			if (!(await _Admin_Acsess.IsAdminOkAsync()))
			{
				return Json(new { success = false, message = "دسترسی نامعتبر" });
			}
			// Rows are grouped by month number alone, so entries from the same month of different
			// Persian years add together; two rows in month 3 of different years both go into
			// Month 3.
			var pc = new System.Globalization.PersianCalendar();

			// Fetch raw data from the database
			var rawData = db.tbl_Hazine
				.Where(x => x.displayToShow == true)
				.ToList() // Bring data to memory
				.GroupBy(x => pc.GetMonth(x.TarikhSabt)) // Perform culture-specific grouping in memory
				.Select(g => new
				{
					Month = g.Key,
					Total = g.Sum(x => x.Kol)
				})
				.ToList();

			// Ensure that data exists for all months
			var allMonths = Enumerable.Range(1, 12)
				.Select(m => new
				{
					Month = m,
					Total = rawData.FirstOrDefault(x => x.Month == m)?.Total ?? 0
				})
				.ToList();

			// Always twelve objects with Month 1 to 12, and a month with no rows gets Total 0.
			return Json(allMonths);
		}

        [HttpPost]
		public async Task<IActionResult> LogOut()
        {
			if (!(await _Admin_Acsess.IsAdminOkAsync()))
            {
                return Redirect("/admin/login");
            }
            // Removes the two cookies Login set, then redirects to login.
            Response.Cookies.Delete("username");
            Response.Cookies.Delete("pass");
            return Redirect("/admin/login");
        }


        [HttpPost]
        public async Task<IActionResult> forgetPass(string moalem,string mashin)
        {
            // The recovery answers are trimmed here and stored trimmed by myAccount, so padded
            // input still matches.
            var model = db.tbl_Users.FirstOrDefault(x => x.namAvalinMoalem == moalem.Trim() && x.namMashinMoredAlaghe == mashin.Trim());
            if (model != null)
            {
                // Ten characters are drawn at random from the given set; only the hash is saved,
                // and the plain password appears once in the JSON message.
                var newPass = System.Security.Cryptography.RandomNumberGenerator.GetString("abcdefghjkmnpqrstuvwxyz23456789", 10);
                model.pass = new PasswordHasher<Models.User>().HashPassword(model, newPass);
                db.SaveChanges();
                return Json(new { success = true, message = "کلمه عبور جدید شما : " + newPass });
            }
            return Json(new { success = false, message = "پاسخ اشتباه است." });
        }


		#region My Account

		public async Task<IActionResult> myAccount()
		{
			if (!(await _Admin_Acsess.IsAdminOkAsync()))
			{
				return Redirect("/admin/login");
			}

			var u = db.tbl_Users.FirstOrDefault();

            return View(u);
		}

        [HttpPost]
        public async Task<IActionResult> myAccount(Models.User model)
        {
            if (!(await _Admin_Acsess.IsAdminOkAsync()))
            {
                return Redirect("/admin/login");
            }
            string pass = "";
            var acc = db.tbl_Users.FirstOrDefault();

            // An empty or null password keeps the existing hash, so other fields can be edited
            // without changing the password.
            if (string.IsNullOrEmpty(model.pass))
            {
                pass= acc.pass;
            }
            else
            {
                pass = new PasswordHasher<Models.User>().HashPassword(acc, model.pass);
			}

			acc.firstName = model.firstName;
			acc.lastName = model.lastName;
			acc.pass = pass;
			acc.noeSenf = model.noeSenf;
			acc.nameKasboKar = model.nameKasboKar;
			// The user name and both recovery answers are trimmed to match the lookups in Login
			// and forgetPass; a null value for any of them throws.
			acc.userName = model.userName.Trim();
			acc.address = model.address;
			acc.markazPhone = model.markazPhone;
			acc.namMashinMoredAlaghe = model.namMashinMoredAlaghe.Trim();
			acc.namAvalinMoalem = model.namAvalinMoalem.Trim();
			db.SaveChanges();
			return Json(new { success = true, message = "ویرایش ثبت شد." });
        }


		#endregion

		public IActionResult addLicense()
		{
			return View();
		}

		
        [HttpPost]
        public IActionResult validLicense(string code,string url)
        {
            // With no user row nothing is stored and failure JSON is returned.
            var model = db.tbl_Users.FirstOrDefault();
            if (model != null) 
            {
                model.licenseCode = code;
                model.license_Url = url;
                db.SaveChanges();
                return Json(new { success = true, message = "نرم افزار فعال شد." });
            }
            return Json(new { success = false, message = "خطا در فعالسازی نرم افزار" });
        }
	}
}
