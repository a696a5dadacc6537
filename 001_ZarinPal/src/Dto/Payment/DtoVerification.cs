/*
 * Body that verifies a payment: the merchant, the authority a request returned, and the amount.
 */
namespace Dto.Payment
{
    public class DtoVerification
    {
        public string MerchantID { get; set; }
        public string Authority { get; set; }
        public long Amount { get; set; }
    }
}
