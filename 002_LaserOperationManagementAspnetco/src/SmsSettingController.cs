/*
 * GET shows the first SmsSettings row as the model and the first SystemSmsSetting row in
 * ViewBag.setting. POST overwrites both rows and saves them in one SaveChanges. Both actions check
 * IsAdminOkAsync first: a failed check sends GET to the login page, but POST gets a JSON failure.
 */
using Laser_Operation_Management_Asp.net_core.Class;
using Microsoft.AspNetCore.Mvc;

namespace Laser_Operation_Management_Asp.net_core.Controllers
{
    // SMS settings: the panel's API key and the two switches of tbl_SystemSmsSetting.
    public class SmsSettingController : Controller
    {
        private readonly ApplicationDbContext db;
        private readonly check_Admin_Acsess _Admin_Acsess;

        public SmsSettingController(check_Admin_Acsess check_Admin, ApplicationDbContext _db)
        {
            _Admin_Acsess = check_Admin;
            db = _db;
        }

        public async Task<IActionResult> Index()
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }
            ViewBag.setting = db.tbl_SystemSmsSetting.FirstOrDefault();
            return View(db.tbl_SmsSettings.FirstOrDefault());
        }

        [HttpPost]
        public async Task<IActionResult> Index(string ApiKey, bool ersalLinkeRahgiri, bool taghyirVazeiat)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Json(new { success = false, message = "دسترسی نامعتبر" });
            }
            var sms = db.tbl_SmsSettings.FirstOrDefault();
            var setting = db.tbl_SystemSmsSetting.FirstOrDefault();
            // Trim drops spaces around the key; a null key stays null.
            sms.ApiKey = ApiKey?.Trim();
            // A switch missing from the form binds as false, so a post without it turns that
            // switch off.
            setting.ersalLinkeRahgiri = ersalLinkeRahgiri;
            setting.taghyirVazeiat = taghyirVazeiat;
            db.SaveChanges();
            return Json(new { success = true, message = "تنظیمات پیامک ثبت شد." });
        }
    }
}
