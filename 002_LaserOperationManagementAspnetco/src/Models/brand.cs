/*
 * Brand of a device: the ForeignKey attribute ties deviceId_Fk to the tbl_Device navigation, so
 * each brand belongs to one Device.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Laser_Operation_Management_Asp.net_core.Models
{
    public class brand
    {
        public Guid Id { get; set; }
        public Guid deviceId_Fk { get; set; }
        [ForeignKey(nameof(deviceId_Fk))]
        public Device tbl_Device { get; set; }
        public string brandName { get; set; }
        public bool IsActive { get; set; }
        public bool isShow { get; set; }
    }
}
