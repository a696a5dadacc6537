/*
 * Request body that names only the merchant, as sent for its unverified transactions.
 */
namespace Dto.Other
{
    public class DtoMerchant
    {
        public string MerchantID { get; set; }
    }
}
