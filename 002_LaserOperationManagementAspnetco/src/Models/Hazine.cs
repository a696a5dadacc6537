/*
 * Cost row of a reception. PazireshId_fk has no navigation, so EF Core sets up no relationship
 * from it and any Guid can be stored.
 */
namespace Laser_Operation_Management_Asp.net_core.Models
{
    public class Hazine
    {
        public Guid Id { get; set; }
        public Guid PazireshId_fk { get; set; }
        public long GheymatGhatat { get; set; }
        public long GheymatAjrat { get; set; }
        public long Takhfif { get; set; }
        public long Kol { get; set; }
        public string Sharh { get; set; }
        public DateTime TarikhSabt { get; set; }
        public bool displayToShow { get; set; }
    }
}
