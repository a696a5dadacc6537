/*
 * Refreshes a payment authority by posting the given data to the RefreshAuthority REST endpoint
 * and returning the response as a Verification.
 */
using Dto.Payment;
using Dto.Response.Payment;
using Service;
using System.Threading.Tasks;
using static ZarinPal.Class.Payment;
using ZarinPal.Interface;

namespace ZarinPal.Class
{
    public class Authority : IAuthority
    {
        public async Task<Verification> Refresh(DtoRefreshAuthority data, Mode mode)
        {
            // Mode.sandbox selects the sandbox host; any other mode selects the www host.
            SendData<DtoRefreshAuthority, Verification> sendData = new SendData<DtoRefreshAuthority, Verification>(@"https://" + (mode == Mode.sandbox ? "sandbox.zarinpal.com" : "www.zarinpal.com") + @"/pg/rest/WebGate/RefreshAuthority.json", data);

            Verification result = await sendData.Post();

            return result;
        }
    }
}
