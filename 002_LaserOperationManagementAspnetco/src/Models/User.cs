/*
 * Account row with login name, password field, business details and licence data. check_license
 * reads licenseCode and license_Url from the first row only, and sends license_Url even when it is
 * null.
 */
namespace Laser_Operation_Management_Asp.net_core.Models
{
    public class User
    {
        public Guid Id { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string userName { get; set; }
        public string pass { get; set; }
        public string noeSenf { get; set; }
        public string nameKasboKar { get; set; }
        public string address { get; set; }
        public string markazPhone { get; set; }
        public string namMashinMoredAlaghe { get; set; }
        public string namAvalinMoalem { get; set; }
        public string licenseCode { get; set; }
        public string license_Url { get; set; }
        public bool isActive { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}
