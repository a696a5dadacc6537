/*
 * Lets an admin list, add, edit and hide device brands. Every action except check first awaits the
 * admin access check. Page actions that fail it redirect to the login page, and AJAX actions
 * return a JSON failure instead. Brands are never deleted: clearing isShow hides them, and every
 * listing filters on isShow == true. Index supplies the visible brands plus a device selection
 * list. Add_Brand and EditBrand1 then write changes back with a synchronous SaveChanges and answer
 * with JSON messages.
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
using Laser_Operation_Management_Asp.net_core.Class;

namespace Laser_Operation_Management_Asp.net_core.Controllers
{

    public class BrandController : Controller
    {
        private readonly ApplicationDbContext db;
        private readonly check_Admin_Acsess _Admin_Acsess;

        public BrandController(check_Admin_Acsess check_Admin, ApplicationDbContext _db)
        {
            _Admin_Acsess = check_Admin;
            db = _db;
        }
        /// <summary>
        /// Runs without the admin check. It returns success when at least one visible device
        /// exists, whatever its IsActive value. Otherwise it returns a message asking the user to
        /// add a device first.
        /// </summary>
        [HttpPost]
        public JsonResult check()
        {
            if (db.tbl_Device.Where(x => x.isShow == true).Any())
            {
                return Json(new { success = true });
            }
            return Json(new { success = false, message = "ابتدا از قسمت اطلاعات پایه >> دستگاه , یک مورد دستگاه اضافه کنید." });


        }
        public async Task<IActionResult> Index()
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }
            // If anything in loading throws, the view is rendered with no model and no
            // ViewBag.servList.
            try
            {

                // Include loads each brand's tbl_Device navigation, so the view can show the
                // owning device without extra queries.
                var tbl_brand = db.tbl_brand.Where(x => x.isShow == true).Include(s => s.tbl_Device).ToList();
                

                // The selection list needs devices that are both active and visible. This is
                // narrower than check, which ignores IsActive, so check can succeed while this
                // list is empty.
                var deviceOptions = db.tbl_Device.Where(x => x.IsActive == true && x.isShow == true).ToList();
             
                ViewBag.servList = deviceOptions;
                return View(tbl_brand);
            }
            catch
            {
                return View();
            }
        }

        [HttpPost]
        public async Task<IActionResult> Add_Brand(brand sub_Services)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Json(new { success = false, message = "دسترسی نامعتبر" });
            }


            // Only the device key, the trimmed name and IsActive are copied from the posted model.
            // isShow is always forced to true. Trim requires a non-null brandName.
            db.tbl_brand.Add(new brand()
            {
                deviceId_Fk = sub_Services.deviceId_Fk,
                brandName = sub_Services.brandName.Trim(),
                IsActive = sub_Services.IsActive,
                isShow = true
            });
            db.SaveChanges();
            return Json(new { success = true, message = "افزوده شد." });

        }




        /// <summary>
        /// Hides the brand rather than deleting it. A missing id also redirects to Index, so the
        /// caller sees the same result either way.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> RemoveBrand(Guid SubServicesid)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }

            var brand = db.tbl_brand.FirstOrDefault(x => x.Id == SubServicesid);
            if (brand != null)
            {
                brand.isShow = false;
                db.SaveChanges();
                return RedirectToAction("Index");
            }
            return RedirectToAction("Index");
        }

        public async Task<IActionResult> EditBrand(Guid id)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }

            // FirstOrDefault yields null for an unknown id, and that null is passed as the
            // partial's model.
            var brand = db.tbl_brand.FirstOrDefault(x => x.Id == id);

            return PartialView("_EditSubServicesPartial", brand);
        }

        [HttpPost]
        public async Task<IActionResult> EditBrand1(brand sub_Services)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Json(new { success = false, message = "دسترسی نامعتبر" });
            }
            // Only brandName (trimmed) and IsActive change. deviceId_Fk and isShow keep their
            // stored values.
            var brand = db.tbl_brand.FirstOrDefault(x => x.Id == sub_Services.Id);
            brand.brandName = sub_Services.brandName.Trim();

            brand.IsActive = sub_Services.IsActive;
            db.SaveChanges();
            return Json(new { success = true, message = "ویرایش ثبت شد" });

        }




    }




}
