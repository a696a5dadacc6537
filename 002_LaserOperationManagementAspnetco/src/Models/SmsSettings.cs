/*
 * Row that holds the SMS panel API key; SmsSettingController uses only the first row.
 */
namespace Laser_Operation_Management_Asp.net_core.Models
{
    public class SmsSettings
    {
        public Guid Id { get; set; }
        public string ApiKey { get; set; }
    }
}
