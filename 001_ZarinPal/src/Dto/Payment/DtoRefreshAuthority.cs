/*
 * Body for refreshing an issued authority: the merchant, the authority and ExpireIn.
 */
namespace Dto.Payment
{
    public class DtoRefreshAuthority
    {
        public string MerchantID { get; set; }
        public string Authority { get; set; }
        public int ExpireIn { get; set; }
    }
}
