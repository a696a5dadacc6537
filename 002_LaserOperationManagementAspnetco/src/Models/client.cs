/*
 * Customer row. Objects made with new start active and shown, stamped with the local time of
 * creation; rows that EF Core reads back keep their stored values instead.
 */
namespace Laser_Operation_Management_Asp.net_core.Models
{
    public class client
    {
        public Guid Id { get; set; }
        public string fullName { get; set; }
        public string phoneNumber { get; set; }
        public string codeMeli { get; set; }
        public string tarikhTavalod { get; set; }
        public string address { get; set; }
        public bool isActive { get; set; } = true;
        public bool isShow { get; set; } = true;
        public DateTime CreatedAt { get; set; } = DateTime.Now;
    }
}
