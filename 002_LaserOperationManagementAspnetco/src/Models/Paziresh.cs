/*
 * Reception of a customer's device. Only clientId_Fk is tied to a navigation, tbl_client, through
 * the ForeignKey attribute. dastgahId_fk and brandId_fk are plain Guids, so their device and brand
 * have to be looked up by hand, as TrackController does for the device name.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Laser_Operation_Management_Asp.net_core.Models
{
    public class Paziresh
    {
        public Guid Id { get; set; }
        public Guid clientId_Fk { get; set; }
        [ForeignKey(nameof(clientId_Fk))]
        public client tbl_client { get; set; }
        public Guid dastgahId_fk { get; set; }
        public Guid brandId_fk { get; set; }
        public string codeRahgiri { get; set; }
        public DateTime pazireshTime { get; set; }
        public string model { get; set; }
        public string shomareSerial { get; set; }
        public string passwordDastgah { get; set; }
        public string sharheMoshkel { get; set; }
        public long hazineTakhmini { get; set; }
        public string vaziat { get; set; }
        public bool displayToshow { get; set; }
    }
}
