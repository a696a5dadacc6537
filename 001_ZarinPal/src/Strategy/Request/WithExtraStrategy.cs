using Dto.Payment;
using Dto.Response.Payment;
using Service;
using System.Threading.Tasks;
using static ZarinPal.Class.Payment;
using ZarinPal.Strategy.Interface;

namespace ZarinPal.Strategy.Request
{
    /// <summary>
    /// Strategy for DtoRequestWithExtra. It posts to the payment-request-with-extra endpoint on
    /// the sandbox host or the live host, depending on the mode.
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
            SendData<DtoRequestWithExtra, Dto.Response.Payment.Request> sendData = new SendData<DtoRequestWithExtra, Dto.Response.Payment.Request>(@"https://" + (_mode == Mode.sandbox ? "sandbox.zarinpal.com" : "www.zarinpal.com") + @"/pg/rest/WebGate/PaymentRequestWithExtra.json", _data);

            Dto.Response.Payment.Request result = await sendData.Post();

            return result;
        }
    }
}
