/*
 * Row of two SMS switches; SmsSettingController reads and writes only the first row.
 */
namespace Laser_Operation_Management_Asp.net_core.Models
{
    public class SystemSmsSetting
    {
        public Guid Id { get; set; }
        public bool ersalLinkeRahgiri { get; set; }
        public bool taghyirVazeiat { get; set; }
    }
}
