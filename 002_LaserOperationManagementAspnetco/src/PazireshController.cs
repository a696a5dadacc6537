/*
 * Manages repair admissions in an admin area. Each action checks admin access first, then reads or
 * writes the database context. A new admission is built in two steps: Add_Step_2 finds or creates
 * the client and carries its details in TempData, Add_Step2 shows the device list, and AddAsync
 * saves the admission with a unique tracking code. Cost records are upserted per admission.
 * Removal is a soft delete that hides both the admission and its cost. Creation and status edits
 * can text the client through an HTTP SMS panel, depending on stored SMS settings.
 */
using Laser_Operation_Management_Asp.net_core.Class;
using Laser_Operation_Management_Asp.net_core.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using System.Text.Json;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;

namespace Laser_Operation_Management_Asp.net_core.Controllers
{
    public class PazireshController : Controller
    {

        /// <summary>
        /// Access and license checkers come in through the constructor. Nearly every action calls
        /// the access check before touching data.
        /// </summary>
        private readonly Class.check_Admin_Acsess _Admin_Acsess;
        private readonly ApplicationDbContext db;
        private readonly Class.check_license _check_license;
        /// <summary>
        /// Supplies the SMS panel endpoint under the "SmsPanelUrl" key, used by both SMS-sending
        /// actions.
        /// </summary>
        private readonly IConfiguration _configuration;

        public PazireshController(check_Admin_Acsess check_Admin, ApplicationDbContext _db, check_license check_license, IConfiguration configuration)
        {
            _configuration = configuration;
            _Admin_Acsess = check_Admin;
            this.db = _db;
            this._check_license = check_license;
        }

        /// <summary>
        /// The admin check runs before the license check, so a caller who is not logged in is sent
        /// to the login page, not the license page.
        /// </summary>
        public async Task<IActionResult> List()
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }

            if (!await _check_license.IsLiceneseAsync())
            {
                return Redirect("/admin/addLicense");
            }






            // Hidden (soft-deleted) admissions are excluded. The client is eagerly loaded so the
            // view can show client fields without extra queries, and rows are ordered newest
            // first.
            var qGetPaziresh = db.tbl_Paziresh.Where(x => x.displayToshow == true).Include(x => x.tbl_client).OrderByDescending(x => x.pazireshTime).ToList();

            return View(qGetPaziresh);




        }

        /// <summary>
        /// Precondition check before starting an admission. The device test runs first, so with no
        /// visible device and no visible brand, only the device message is returned.
        /// </summary>
        [HttpPost]
        public JsonResult check()
        {
            if (db.tbl_Device.Where(x => x.isShow == true).Any())
            {
                if (db.tbl_brand.Where(x => x.isShow == true).Any())
                {
                    return Json(new { success = true });
                }
                else
                {
                    return Json(new { success = false, message = "ابتدا از قسمت اطلاعات پایه >> برند , یک مورد برند اضافه کنید." });




                }

            }
            else
            {

                return Json(new { success = false, message = "ابتدا از قسمت اطلاعات پایه >> دستگاه , یک مورد دستگاه اضافه کنید." });


            }
        }

        /// <summary>
        /// Looks up the client by phone number, creating one if needed, then hands the client's id,
        /// name and phone to the next request through TempData. In both branches the JSON reply
        /// points the caller to Add_Step2.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Add_Step_2(string FullName, string PhoneNumber)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }

            // The phone number is trimmed before matching and before storing, so " 0912" and
            // "0912" count as the same client. Only clients with isShow true are matched, so a
            // hidden client with the same phone leads to a new client row.
            var qGetPhoneNumber = db.tbl_client.Where(x => x.isShow == true).FirstOrDefault(x => x.phoneNumber == PhoneNumber.Trim());
            if (qGetPhoneNumber == null)
            {
                var add = new client()
                {
                    fullName = FullName,
                    phoneNumber = PhoneNumber.Trim(),
                };
                db.tbl_client.Add(add);




                // Saving here gives the new client its Id, which the TempData entries and the
                // visit count below rely on.
                db.SaveChanges();


                TempData["clientId"] = add.Id;
                TempData["clientName"] = add.fullName;
                TempData["phoneNumber"] = add.phoneNumber;

                // Counts the visible admissions already linked to this client. A just-created
                // client has no admissions under its new Id, so this normally lands in the
                // first-visit branch.
                int countpaziresh = db.tbl_Paziresh.Where(x => x.displayToshow == true && x.clientId_Fk == add.Id).Count();
                if (countpaziresh > 0)
                {
                    TempData["message1"] = $"این مشتری تاکنون {countpaziresh} بار مراجعه کرده است";
                }
                else
                {
                    TempData["message1"] = "اولین مراجعه این مشتری است.";
                }

                return Json(new { success = true, redirectUrl = Url.Action("Add_Step2") });
            }
            else
            {


                TempData["clientId"] = qGetPhoneNumber.Id;
                TempData["clientName"] = qGetPhoneNumber.fullName;
                TempData["phoneNumber"] = qGetPhoneNumber.phoneNumber;

                // Same visit count for an existing client. For example, three visible admissions
                // give a message containing 3, while soft-deleted ones are not counted.
                int countpaziresh = db.tbl_Paziresh.Where(x => x.displayToshow == true && x.clientId_Fk == qGetPhoneNumber.Id).Count();
                if (countpaziresh > 0)
                {
                    TempData["message1"] = $"این مشتری تاکنون {countpaziresh} بار مراجعه کرده است";
                }
                else
                {
                    TempData["message1"] = "اولین مراجعه این مشتری است.";
                }

            }





            return Json(new { success = true, redirectUrl = Url.Action("Add_Step2") });
        }

        /// <summary>
        /// Second step of a new admission. Devices that are both active and visible are passed
        /// through ViewBag.ServList.
        /// </summary>
        public async Task<IActionResult> Add_Step2()
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }

            //بجای سرویسها دستگاهها قرار داده شد
            var qDeviceList = db.tbl_Device.Where(x => x.IsActive == true).Where(x => x.isShow == true).ToList();
            ViewBag.ServList = qDeviceList;

            return View();
        }

       






        /// <summary>
        /// Saves the admission, then, if automatic tracking SMS is enabled, texts the tracking
        /// link. The reply always has success true once the row is saved. Only the message changes
        /// to say whether the SMS was sent, failed, or was skipped for lack of an API key.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> AddAsync(Paziresh model1, string phoneNumber, string clientName)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }

            // GetInt32's upper bound is exclusive, so codes run from 10000 to 99998, always five
            // digits.
            string code = RandomNumberGenerator.GetInt32(10000, 99999).ToString();

            // Regenerates until no admission, including soft-deleted ones, already holds the code,
            // so tracking codes stay unique across the whole table.
            while (db.tbl_Paziresh.Any(x => x.codeRahgiri == code))
            {
                code = RandomNumberGenerator.GetInt32(10000, 99999).ToString();
            }

            // Only the listed fields are copied from the posted model. The display flag, tracking
            // code and admission time are set here, not taken from the request.
            var add = new Paziresh()
            {
                displayToshow =true,
                hazineTakhmini = model1.hazineTakhmini,
                codeRahgiri = code,
                pazireshTime = DateTime.Now,
                model = model1.model,
                sharheMoshkel = model1.sharheMoshkel,
                passwordDastgah = model1.passwordDastgah,
                vaziat = model1.vaziat,
                shomareSerial = model1.shomareSerial,
                brandId_fk = model1.brandId_fk,
                clientId_Fk = model1.clientId_Fk,
                dastgahId_fk = model1.dastgahId_fk
            };
            db.tbl_Paziresh.Add(add);
            // The admission is committed before any SMS attempt, so a failed or skipped SMS never
            // undoes it.
            db.SaveChanges();

            // Only the first row of the system SMS settings is read. Its ersalLinkeRahgiri flag
            // decides whether a tracking SMS is attempted.
            var GetSetting = db.tbl_SystemSmsSetting.FirstOrDefault();
            //اگر اتوماتیک بودن رهگیری بودند
            if (GetSetting.ersalLinkeRahgiri == true)
            {



                // Uses the first SMS settings row that has a non-null API key. If none exists, the
                // admission stays saved and the reply asks for a key.
                var GetSmsSetting = db.tbl_SmsSettings.Where(x=>x.ApiKey != null).FirstOrDefault();

                var GetDevice = db.tbl_Device.Where(x => x.Id == add.dastgahId_fk).FirstOrDefault();


                if (GetSmsSetting == null)
                {
                    return Json(new { success = true, message = "پذیرش ثبت شد . برای ارسال پیامک رهگیری وضعیت دستگاه, لطفا کلید api فراز اس ام اس رو در تنظیمات پیامک وارد کنید" });
                }
                else
                {
                    // The link uses the host of the current request with an https scheme. For
                    // example, code 48213 gives a path of /track/status?code=48213 on that host.
                    var urlRoot = $"https://{this.HttpContext.Request.Host}"; // آدرس سایت شما
                    var url = $"{urlRoot}/track/status?code={code}"; // لینک رهگیری
                    // The business type and name in the message signature come from the first user
                    // row.
                    var GetAdmin = db.tbl_Users.FirstOrDefault();




                    // The message text is built from the posted clientName, the device's name, the
                    // admission time converted with ToPersianDateTime, the tracking link, and the
                    // business signature.
                    var chapari = $"{clientName} عزیز\n" +
              $"{GetDevice.DeviceName} شما با موفقیت پذیرش شد ✅\n" +
              $"زمان پذیرش: {add.pazireshTime.ToPersianDateTime()}\n" +
              $"برای پیگیری وضعیت تعمیر، از لینک زیر استفاده کنید:\n" +
              $"{url}\n" +
              $"با سپاس از اعتماد شما 🌷\n" +
              GetAdmin.noeSenf + " " + GetAdmin.nameKasboKar;


                    // The recipient is the phoneNumber posted with this request, not a number
                    // looked up through clientId_Fk.
                    var recipients = new[] { phoneNumber };

                    using var client = new HttpClient();
                    // The panel URL comes from configuration and the API key goes in an "apikey"
                    // header. The body is the JSON-serialized payload below.
                    using var request = new HttpRequestMessage(HttpMethod.Post, _configuration["SmsPanelUrl"]);
                    request.Headers.Add("accept", "application/json");
                    request.Headers.Add("apikey", GetSmsSetting.ApiKey);

                    var payload = new
                    {
                        recipients = recipients,
                        sender = "+983000505",
                        message = chapari
                    };

                    var json = JsonSerializer.Serialize(payload);
                    request.Content = new StringContent(json, Encoding.UTF8, "application/json");

                    using var response = await client.SendAsync(request);

                    // Only the HTTP status is checked. Any non-success code gives the warning
                    // message, but success stays true because the admission is already stored.
                    if (response.IsSuccessStatusCode)
                    {
                        return Json(new { success = true, message = "پذیرش ثبت شد . پیامک رهگیری وضعیت برای مشتری ارسال گردید" });
                    }
                    else
                    {
                        return Json(new { success = true, message = "پذیرش ثبت شد . ارسال پیامک رهگیری وضعیت برای مشتری با خطا مواجه شد ,لطفا کلید api یا اعتبار پنل پیامکی را چک کنید." });
                    }


                }
            }





            return Json(new { success = true, message = "پذیرش ثبت شد." });



        }


        /// <summary>
        /// Returns the visible, active brands whose deviceId_Fk equals mainServiceId. This feeds a
        /// dependent brand list once a device is chosen.
        /// </summary>
        public JsonResult GetSubServices(Guid mainServiceId)
        {
            var brands = db.tbl_brand.Where(x => x.isShow == true).Where(x => x.deviceId_Fk == mainServiceId).Where(s => s.IsActive == true).ToList();
            return Json(brands);
        }

        /// <summary>
        /// Builds a printable ticket. It loads the admission with its client, resolves the device
        /// and brand names by their foreign keys, and adds business name, phone and address from
        /// the first user row.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> ticketAsync(Guid id)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }

            var qGetPaziresh = db.tbl_Paziresh.Where(x => x.Id == id).Include(x => x.tbl_client).FirstOrDefault();
            var qGetDevice = db.tbl_Device.Where(X => X.Id == qGetPaziresh.dastgahId_fk).FirstOrDefault();
            var qGetbrand = db.tbl_brand.Where(X => X.Id == qGetPaziresh.brandId_fk).FirstOrDefault();
            ViewBag.device = qGetDevice.DeviceName;
            ViewBag.brand = qGetbrand.brandName;

            var admin = db.tbl_Users.FirstOrDefault();
            ViewBag.noeMarkaz = admin.noeSenf;
            ViewBag.nameKasboKar = admin.nameKasboKar;
            ViewBag.phone = admin.markazPhone;
            ViewBag.address = admin.address;





            return View(qGetPaziresh);




        }


        /// <summary>
        /// Returns the edit partial when a cost record already exists for the admission. Otherwise
        /// it returns the empty form, with the admission id in ViewBag so the new record can be
        /// linked.
        /// </summary>
        public async Task<IActionResult> setHazineAsync(Guid id)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }

            var Hazine = db.tbl_Hazine.Where(x => x.PazireshId_fk == id).FirstOrDefault();

            if (Hazine != null)
            {
                return PartialView("_EditHazinePartial", Hazine);
            }
            else
            {
                ViewBag.pazireshId = id;
                return PartialView("_SetHazinePartial");
            }



        }


        /// <summary>
        /// Upserts the cost for an admission, keyed by PazireshId_fk. Only the first matching row
        /// is updated. TarikhSabt and the display flag are set only when the record is first
        /// created, so editing keeps the original registration time.
        /// </summary>
        public async Task<IActionResult> AddsetHazineAsync(Hazine model)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }

            var Hazine = db.tbl_Hazine.Where(x => x.PazireshId_fk == model.PazireshId_fk).FirstOrDefault();

            if (Hazine != null)
            {
                Hazine.GheymatGhatat = model.GheymatGhatat;
                Hazine.GheymatAjrat = model.GheymatAjrat;
                Hazine.Kol = model.Kol;
                Hazine.Sharh = model.Sharh;
                Hazine.Takhfif = model.Takhfif;
                db.SaveChanges();
                return Json(new { success = true, message = "ویرایش هزینه انجام شد." });
            }
            else
            {
                var add = new Hazine()
                {
                    GheymatGhatat = model.GheymatGhatat,
                    GheymatAjrat = model.GheymatAjrat,
                    Kol = model.Kol,
                    Sharh = model.Sharh,
                    Takhfif = model.Takhfif,
                    TarikhSabt = DateTime.Now,
                    PazireshId_fk = model.PazireshId_fk,
                    displayToShow = true
                };
                db.tbl_Hazine.Add(add);
                db.SaveChanges();
                return Json(new { success = true, message = "هزینه ثبت شد" });
            }




        }





        /// <summary>
        /// Loads the admission with its client for the details partial. The matching cost record
        /// goes in ViewBag.qGetHazine and is null when no cost has been set.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Details_paziresh(Guid id)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }



            var qGetPaziresh = db.tbl_Paziresh.Where(x => x.Id == id).Include(x => x.tbl_client).FirstOrDefault();

            ViewBag.qGetHazine = db.tbl_Hazine.Where(x => x.PazireshId_fk == qGetPaziresh.Id).FirstOrDefault();

            return PartialView("_ViewPazireshDetailsPartial", qGetPaziresh);




        }


        /// <summary>
        /// Soft delete: it clears the display flags instead of removing rows. The admission is
        /// matched only while still visible, so repeating the call for the same id returns the
        /// failure message.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> RemovePaziresh(Guid SubServicesid)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }

            var qGetPaziresh = db.tbl_Paziresh.Where(x => x.Id == SubServicesid).Where(x => x.displayToshow == true).FirstOrDefault();
            var qGetHazine = db.tbl_Hazine.Where(x => x.PazireshId_fk == SubServicesid).FirstOrDefault();
            if (qGetPaziresh != null)
            {

                qGetPaziresh.displayToshow = false;
                if (qGetHazine != null)
                {
                    qGetHazine.displayToShow = false;

                }
                // One SaveChanges commits the hidden admission and its hidden cost together.
                db.SaveChanges();
                return Json(new { success = true, message = "حذف شد" });
            }
            return Json(new { success = false, message = "خطا در حذف" });

        }






        /// <summary>
        /// Loads the admission by Id without filtering on the display flag. It supplies the same
        /// active, visible device list as the creation step.
        /// </summary>
        public async Task<IActionResult> EditPaziresh(Guid Id)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }

            var qGetPaziresh = db.tbl_Paziresh.Where(x => x.Id == Id).FirstOrDefault();




            //بجای سرویسها دستگاهها قرار داده شد
            var qDeviceList = db.tbl_Device.Where(x => x.IsActive == true).Where(x => x.isShow == true).ToList();
            ViewBag.ServList = qDeviceList;

            return View(qGetPaziresh);


        }


        /// <summary>
        /// Updates the admission's editable fields. If the status changed, and automatic status SMS
        /// is enabled, it texts the client a message that depends on the new status.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> EditPaziresh1Async(Paziresh model1)
        {
            if (!await _Admin_Acsess.IsAdminOkAsync())
            {
                return Redirect("/admin/login");
            }



            var qGetPaziresh = db.tbl_Paziresh.Where(x => x.Id == model1.Id).FirstOrDefault();















            // The old status must be captured before it is overwritten below. The later check that
            // skips the SMS compares against it.
            var oldVaziat = qGetPaziresh.vaziat;
            qGetPaziresh.hazineTakhmini = model1.hazineTakhmini;
            qGetPaziresh.model = model1.model;
            qGetPaziresh.sharheMoshkel = model1.sharheMoshkel;
            qGetPaziresh.passwordDastgah = model1.passwordDastgah;
            qGetPaziresh.vaziat = model1.vaziat;
            qGetPaziresh.shomareSerial = model1.shomareSerial;
            qGetPaziresh.brandId_fk = model1.brandId_fk;
            qGetPaziresh.dastgahId_fk = model1.dastgahId_fk;
            // The edit is saved before any SMS logic, so every following return path already has
            // the change committed.
            db.SaveChanges();


            // No SMS is sent when the status is unchanged or equals this one fixed status value.
            if (model1.vaziat == "نوبت بررسی" || model1.vaziat == oldVaziat)
            {
                return Json(new { success = true, message = "ویرایش ثبت شد." });
            }




            // Reads the taghyirVazeiat flag from the first system SMS settings row to decide
            // whether status-change SMS is sent.
            var GetSetting = db.tbl_SystemSmsSetting.FirstOrDefault();
            //اگر اتوماتیک بودن تغییر وضعیت بودند
            if (GetSetting.taghyirVazeiat == true)
            {



                var GetSmsSetting = db.tbl_SmsSettings.Where(x => x.ApiKey != null).FirstOrDefault();

                var GetDevice = db.tbl_Device.Where(x => x.Id == qGetPaziresh.dastgahId_fk).FirstOrDefault();


                if (GetSmsSetting == null)
                {
                    return Json(new { success = true, message = "پذیرش ثبت شد . برای ارسال پیامک تغییر وضعیت دستگاه, لطفا کلید api فراز اس ام اس رو در تنظیمات پیامک وارد کنید" });
                }
                else
                {

                    // Unlike AddAsync, the recipient's name and phone are read from the stored
                    // client linked by clientId_Fk.
                    var Getclient = db.tbl_client.Where(x => x.Id == qGetPaziresh.clientId_Fk).FirstOrDefault();
                    var GetAdmin = db.tbl_Users.FirstOrDefault();


                    string chapari = "";
                    
                        
                    // Two specific status values get their own wording. Any other status is quoted
                    // inside a generic sentence, for example a status X gives the text 'X'.
                    if (model1.vaziat == "آماده تحویل")
                    {
                        chapari = $"{Getclient.fullName} عزیز\n" +
                            $"{GetDevice.DeviceName} شما تعمیر شد و آماده است.لطفا جهت تحویل مراجعه فرمایید ✅\n" +
                            $"با سپاس از اعتماد شما 🌷\n" +
                            GetAdmin.noeSenf + " " + GetAdmin.nameKasboKar;



                    }
                    else if (model1.vaziat == "تحویل شده")
                    {
                        chapari = $"{Getclient.fullName} عزیز\n" +
                            $"{GetDevice.DeviceName} شما تحویل داده شد.\n" +
                            $"با سپاس از اعتماد شما 🌷\n" +
                            GetAdmin.noeSenf + " " + GetAdmin.nameKasboKar;


                    }
                    else
                    {
                        string VaziatAsli = "'" + model1.vaziat + "'";

                        chapari = $"{Getclient.fullName} عزیز\n" +
                            $"{GetDevice.DeviceName} شما در وضعیت {VaziatAsli} قرار گرفت \n" +
                            $"با سپاس از اعتماد شما 🌷\n" +
                            GetAdmin.noeSenf + " " + GetAdmin.nameKasboKar;
                    }


                   

                    // The SMS request below is built the same way as in AddAsync: configured URL,
                    // apikey header, and a JSON body with recipients, sender and message.
                    var recipients = new[] { Getclient.phoneNumber };

                    using var client = new HttpClient();
                    using var request = new HttpRequestMessage(HttpMethod.Post, _configuration["SmsPanelUrl"]);
                    request.Headers.Add("accept", "application/json");
                    request.Headers.Add("apikey", GetSmsSetting.ApiKey);

                    var payload = new
                    {
                        recipients = recipients,
                        sender = "+983000505",
                        message = chapari
                    };

                    var json = JsonSerializer.Serialize(payload);
                    request.Content = new StringContent(json, Encoding.UTF8, "application/json");

                    using var response = await client.SendAsync(request);

                    // success stays true whatever the panel returns, because the edit is already
                    // committed. Only the message tells whether the SMS went through.
                    if (response.IsSuccessStatusCode)
                    {
                        return Json(new { success = true, message = "پذیرش ثبت شد . پیامک تغییر وضعیت برای مشتری ارسال گردید" });
                    }
                    else
                    {
                        return Json(new { success = true, message = "پذیرش ثبت شد . ارسال پیامک تغییر وضعیت برای مشتری با خطا مواجه شد ,لطفا کلید api یا اعتبار پنل پیامکی را چک کنید." });

                    }


                }
            }





            // Reached when status SMS is disabled in the settings.
            return Json(new { success = true, message = "ویرایش ثبت شد." });





        }
    }
}
