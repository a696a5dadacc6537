/*
 * Lets an admin manage client records: list them, add, edit, hide, and show details and report
 * partials. Every action awaits the admin access check first. Add_MorajeeKonnde and EditClient1
 * both normalise the birth date text in tarikhTavalod, turning any Unicode decimal digits into
 * ASCII digits before storing. Clients are hidden by clearing isShow, and List shows only visible
 * ones, newest first. Lookups by id return a partial whose model is null when no client matches.
 */
using Laser_Operation_Management_Asp.net_core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Authentication.Cookies;
using System.Security.Claims;
using Microsoft.AspNetCore.Hosting;
using System.IO.Compression;
using Laser_Operation_Management_Asp.net_core.Class;
using System.Web;
namespace Laser_Operation_Management_Asp.net_core.Controllers
{
    public class ClientController : Controller
    {
        private readonly check_Admin_Acsess _Admin_Acsess;
        private readonly ApplicationDbContext db;
        private readonly IWebHostEnvironment _env;

        public ClientController(IWebHostEnvironment env, check_Admin_Acsess check_Admin, ApplicationDbContext _db)
        {
            _Admin_Acsess = check_Admin;
            _env = env;
            db = _db;
        }

        public async Task<IActionResult> List()
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }



            // Sorting by CreatedAt descending puts the most recently added clients first.
            // Add_MorajeeKonnde stamps that value with the server's local time.
            var clients = db.tbl_client.Where(x => x.isShow == true).OrderByDescending(x => x.CreatedAt).ToList();



            return View(clients);
        }

        /// <summary>
        /// Hides the client instead of deleting the row. The redirect goes to List whether or not
        /// the id matched.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> RemoveClient(Guid Servicesid)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }


            var client = db.tbl_client.FirstOrDefault(x => x.Id == Servicesid);
            if (client != null)
            {


                client.isShow = false;
                db.SaveChanges();
                return RedirectToAction("list");
            }
            return RedirectToAction("list");
        }
        /// <summary>
        /// Details accepts POST only, so it serves the page through a request that posts the id and
        /// receives the partial.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Details(Guid id)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }



            var client = db.tbl_client.FirstOrDefault(x => x.Id == id);

            return PartialView("_ClientDetailsPartial", client);
        }

        [HttpPost]
        public async Task<IActionResult> Add_MorajeeKonnde(client model)
        {

            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }

            // The duplicate check compares phoneNumber as an exact string and looks only among
            // visible clients. A phone number that belonged to a hidden client can therefore be
            // registered again.
            var ifHas = db.tbl_client.Where(x => x.isShow == true).FirstOrDefault(x => x.phoneNumber == model.phoneNumber);
            if (ifHas != null)
            {
                return Json(new { success = false, message = "این مراجعه کننده با این شماره موبایل قبلا ایجاد شده است." });

            }




            // s stays as its initial value if tarikhTavalod is null. In that case Select throws,
            // the empty catch swallows it, and that value is stored as the birth date.
            string s = "";
            try
            {
                // Each character in the DecimalDigitNumber category is mapped to '0' plus its
                // numeric value. For example, the Persian digit '۱' gives 1, which becomes '1'. A
                // date like ۱۳۷۰/۰۵/۱۲ becomes 1370/05/12, and separators such as '/' pass through
                // unchanged.
                s = new string(model.tarikhTavalod.Select(c => char.GetUnicodeCategory(c) == System.Globalization.UnicodeCategory.DecimalDigitNumber ? (char)('0' + (int)char.GetNumericValue(c)) : c).ToArray());
            }
            catch
            {

            }








            // New clients are always created active and visible, whatever isActive value was
            // posted.
            db.tbl_client.Add(new client()
            {
                address = model.address,
                codeMeli = model.codeMeli,
                fullName = model.fullName,
                phoneNumber = model.phoneNumber,
                tarikhTavalod = s,
                CreatedAt = DateTime.Now,
                isActive = true,
                isShow = true
            });
            db.SaveChanges();
            return Json(new { success = true, message = "مشتری ایجاد شد." });

        }

        public async Task<IActionResult> EditClient(Guid id)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }

            var client = db.tbl_client.FirstOrDefault(x => x.Id == id);

            return PartialView("_EditClientPartial", client);
        }

        [HttpPost]
        public async Task<IActionResult> EditClient1(client model)
        {
            // This action answers with JSON rather than a redirect because it is called by AJAX
            // after the edit partial is shown.
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Json(new { success = false, message = "دسترسی نامعتبر" });
            }

            string s = "";
            try
            {
                // Same digit normalisation as Add_MorajeeKonnde. A null input leaves s at its
                // initial value, which then overwrites the stored birth date.
                s = new string(model.tarikhTavalod.Select(c => char.GetUnicodeCategory(c) == System.Globalization.UnicodeCategory.DecimalDigitNumber ? (char)('0' + (int)char.GetNumericValue(c)) : c).ToArray());
            }
            catch
            {

             }
            
            // Unlike Add_MorajeeKonnde, this path does not check whether the new phoneNumber is
            // already used by another visible client.
            var client = db.tbl_client.FirstOrDefault(x => x.Id == model.Id);
            client.address = model.address;
            client.codeMeli = model.codeMeli;
            client.fullName = model.fullName;
            client.phoneNumber = model.phoneNumber;
            client.tarikhTavalod = s;
            client.isActive = model.isActive;

            db.SaveChanges();
            return Json(new { success = true, message = "ویرایش ثبت شد" });
        }

        /// <summary>
        /// On a failed access check this page action returns JSON, whereas the other page actions
        /// here redirect to the login page.
        /// </summary>
        public async Task<IActionResult> ClientReport()
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return  Json(new { success = false, message = "دسترسی نامعتبر" });
            }
            return View();
        }

        [HttpPost]
        public async Task<IActionResult> view_client_report(Guid id)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }


            var client = db.tbl_client.FirstOrDefault(x => x.Id == id);

            return PartialView("_ViewClientReportPartial", client);
        }

     

        /// <summary>
        /// Every field is a string, including Id, so any key it carries is held as text.
        /// </summary>
        public class SearchResultDto
        {
            public string Id { get; set; }
            public string FullName { get; set; }
            public string Mobile { get; set; }
            public string CodeMeli { get; set; }
            public string CodeMoaref { get; set; }
            public string Source { get; set; }
        }





    }




}
