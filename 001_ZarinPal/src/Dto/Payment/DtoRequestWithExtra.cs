/*
 * Holds the same fields as DtoRequest plus AdditionalData, a free string; the example passes "{}".
 */
namespace Dto.Payment
{
    public class DtoRequestWithExtra
    {
        public string MerchantID { get; set; }
        public long Amount { get; set; }
        public string Description { get; set; }
        public string CallbackURL { get; set; }
        public string AdditionalData { get; set; }
    }
}
