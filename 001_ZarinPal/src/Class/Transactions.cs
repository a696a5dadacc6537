/*
 * Fetches a merchant's unverified transactions by posting the merchant data to the
 * UnverifiedTransactions endpoint.
 */
using Dto.Other;
using Dto.Response.Transactions;
using Service;
using System.Threading.Tasks;
using static ZarinPal.Class.Payment;
using ZarinPal.Interface;

namespace ZarinPal.Class
{
    public class Transactions : ITransactions
    {
        public async Task<Unverified> GetUnverified(DtoMerchant data, Mode mode)
        {
            SendData<DtoMerchant, Unverified> sendData = new SendData<DtoMerchant, Unverified>(@"https://" + (mode == Mode.sandbox ? "sandbox.zarinpal.com" : "www.zarinpal.com") + @"/pg/rest/WebGate/UnverifiedTransactions.json", data);

            Unverified result = await sendData.Post();

            return result;
        }
    }
}
