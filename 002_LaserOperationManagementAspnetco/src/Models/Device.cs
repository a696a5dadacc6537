/*
 * Device type row; brand rows point to it through deviceId_Fk.
 */
namespace Laser_Operation_Management_Asp.net_core.Models
{
    public class Device
    {
        public Guid Id { get; set; }
        public string DeviceName { get; set; }
        public bool IsActive { get; set; }
        public bool isShow { get; set; }
    }
}
