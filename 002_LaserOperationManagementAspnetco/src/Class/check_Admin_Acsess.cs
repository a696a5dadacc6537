/*
 * Decides whether the current request carries a known user's login by reading its "username" and
 * "pass" cookies through the injected HttpContext accessor and looking for a matching row in
 * tbl_Users; it needs a live HttpContext.
 */
using Microsoft.EntityFrameworkCore;

namespace Laser_Operation_Management_Asp.net_core.Class
{
    public class check_Admin_Acsess
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly ApplicationDbContext db;

        public check_Admin_Acsess(IHttpContextAccessor httpContextAccessor, ApplicationDbContext _db)
        {
            _httpContextAccessor = httpContextAccessor;
            db = _db;
        }

        // True when the "username" and "pass" cookies that Login sets match a user; "pass" holds the stored password hash.
        public async Task<bool> IsAdminOkAsync()
        {
            var cookies = _httpContextAccessor.HttpContext.Request.Cookies;
            string userName = cookies["username"]?.Trim();
            string pass = cookies["pass"]?.Trim();
            // A missing cookie gives null and a whitespace-only one trims to empty, so both return
            // false without a database query.
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(pass))
            {
                return false;
            }
            // Any matching row counts; no other column is checked.
            return await db.tbl_Users.AnyAsync(x => x.userName == userName && x.pass == pass);
        }
    }
}
