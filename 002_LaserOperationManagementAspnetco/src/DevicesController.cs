/*
 * Lets an admin list, add, edit, hide and inspect devices. Every action awaits the admin access
 * check first; page actions redirect to login on failure and AJAX actions return a JSON failure.
 * Devices are hidden by clearing isShow rather than being deleted. BrandController relies on these
 * flags: its check needs a visible device, and its brand form lists only devices that are active
 * and visible.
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

    public class DevicesController : Controller
    {
        private readonly ApplicationDbContext db;
        private readonly check_Admin_Acsess _Admin_Acsess;
        public DevicesController(check_Admin_Acsess check_Admin, ApplicationDbContext _db)
        {
            _Admin_Acsess = check_Admin;
            db = _db;
        }
        public async Task<IActionResult> List()
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }



            // Filters only on isShow, so inactive devices still appear in this list.
            var devices = db.tbl_Device.Where(x => x.isShow == true).ToList();



            return View(devices);
        }

        [HttpPost]
        public async Task<IActionResult> Add_device(Models.Device device)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Json(new { success = false, message = "دسترسی نامعتبر" });
            }



            // The name is trimmed and must not be null. A new device is always visible, with
            // IsActive taken from the form.
            db.tbl_Device.Add(new Models.Device()
            {
                DeviceName = device.DeviceName.Trim(),
                IsActive = device.IsActive,
                isShow = true


            });
            db.SaveChanges();
            return Json(new { success = true, message = "افزوده شد." });

        }




        /// <summary>
        /// Hiding the last visible device makes BrandController.check fail. Brands that reference
        /// this device keep their deviceId_Fk unchanged.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Removedevice(Guid Servicesid)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }

            var device = db.tbl_Device.FirstOrDefault(x => x.Id == Servicesid);
            if (device != null)
            {
                device.isShow = false;
                db.SaveChanges();
                return RedirectToAction("list");
            }
            return RedirectToAction("list");
        }
        /// <summary>
        /// POST-only lookup. An unknown id passes a null model to the details partial.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Details_device(Guid id)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }
            var device = db.tbl_Device.FirstOrDefault(x => x.Id == id);

            return PartialView("_DetailsServicesPartial", device);
        }
        public async Task<IActionResult> Editdevice(Guid id)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }

            var device = db.tbl_Device.FirstOrDefault(x => x.Id == id);

            return PartialView("_EditServicesPartial", device);
        }

        /// <summary>
        /// Updates only the trimmed name and IsActive. Setting IsActive to false removes the device
        /// from the brand form's selection list, but check still counts it.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Editdevice1(Models.Device services)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Json(new { success = false, message = "دسترسی نامعتبر" });
            }
            var device = db.tbl_Device.FirstOrDefault(x => x.Id == services.Id);
            device.DeviceName = services.DeviceName.Trim();
            
            device.IsActive = services.IsActive;
            db.SaveChanges();
            return Json(new { success = true, message = "ویرایش ثبت شد" });
        }





    }




}
