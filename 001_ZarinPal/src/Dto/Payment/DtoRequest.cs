/*
 * Body of a payment request: merchant, amount as a long, description and callback URL.
 */
namespace Dto.Payment
{
    public class DtoRequest
    {
        public string MerchantID { get; set; }
        public long Amount { get; set; }
        public string Description { get; set; }
        public string CallbackURL { get; set; }
    }
}
