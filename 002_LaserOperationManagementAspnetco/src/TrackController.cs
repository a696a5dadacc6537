/*
 * Public lookup of a reception by tracking code. Only rows with displayToshow true match, so
 * hidden receptions read as not found. A match also puts its device's name in ViewBag.device, or
 * null if no device has that id. When nothing matches, the view gets a null model.
 */
using Laser_Operation_Management_Asp.net_core.Class;
using Microsoft.AspNetCore.Mvc;

namespace Laser_Operation_Management_Asp.net_core.Controllers
{
    // The customer's tracking page that the tracking SMS links to; it needs no login.
    public class TrackController : Controller
    {
        private readonly ApplicationDbContext db;

        public TrackController(ApplicationDbContext _db)
        {
            db = _db;
        }

        public IActionResult status(string code)
        {
            var paziresh = db.tbl_Paziresh.FirstOrDefault(x => x.displayToshow == true && x.codeRahgiri == code);
            if (paziresh != null)
            {
                ViewBag.device = db.tbl_Device.FirstOrDefault(x => x.Id == paziresh.dastgahId_fk)?.DeviceName;
            }
            return View(paziresh);
        }
    }
}
