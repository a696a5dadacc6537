using Dto.Payment;
using Dto.Response.Payment;
using Service;
using System.Threading.Tasks;
using static ZarinPal.Class.Payment;
using ZarinPal.Strategy.Interface;

namespace ZarinPal.Strategy.Request
{
    /// <summary>
    /// Strategy for DtoRequestWithExtra. It posts to the same payment-request endpoint as
    /// NormalRequest; only the body type differs.
    /// </summary>
    internal class WithExtraStrategy : IRequest
    {
        private readonly DtoRequestWithExtra _data;
        private readonly Mode _mode;

        public WithExtraStrategy(DtoRequestWithExtra data, Mode mode)
        {
            _data = data;
            _mode = mode;
        }

        public async Task<Dto.Response.Payment.Request> Request()
        {
            // Any mode other than sandbox sends the call to the live host.
            SendData<DtoRequestWithExtra, Dto.Response.Payment.Request> sendData = new SendData<DtoRequestWithExtra, Dto.Response.Payment.Request>(@"https://" + (_mode == Mode.sandbox ? "sandbox.zarinpal.com" : "www.zarinpal.com") + @"/pg/rest/WebGate/PaymentRequest.json", _data);

            Dto.Response.Payment.Request result = await sendData.Post();

            return result;
        }
    }
}
