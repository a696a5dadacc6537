/*
 * Starts and verifies payments against the sandbox or live gateway. Request picks a strategy from
 * the runtime type of its data and runs it through RequestContext. Verification posts directly to
 * the PaymentVerification endpoint. The Mode value passed on each call decides the host for both.
 */
using Dto.Payment;
using Dto.Response.Payment;
using Service;
using System;
using System.Threading.Tasks;
using ZarinPal.Context;
using ZarinPal.Interface;
using ZarinPal.Strategy.Interface;
using ZarinPal.Strategy.Request;

namespace ZarinPal.Class
{
    public class Payment : IPayment
    {
        public enum Mode
        {
            sandbox,
            zarinpal
        }

        private readonly Mode _mode;

        public async Task<Dto.Response.Payment.Request> Request(object data, Mode mode)
        {
            Dto.Response.Payment.Request result = new Dto.Response.Payment.Request();

            // Exact type match: a subclass of DtoRequest matches neither branch, and any unmatched
            // type returns the empty Request built above without any network call.
            if (data.GetType() == typeof(DtoRequest))
            {
                result = await new RequestContext(new NormalRequest(data as DtoRequest, mode)).Request();
            }
            else if (data.GetType() == typeof(DtoRequestWithExtra))
            {
                result = await new RequestContext(new WithExtraStrategy(data as DtoRequestWithExtra, mode)).Request();
            }

            return result;
        }
        public async Task<Verification> Verification(DtoVerification data, Mode mode)
        {
            SendData<DtoVerification, Verification> sendData = new SendData<DtoVerification, Verification>(@"https://" + (mode == Mode.sandbox ? "sandbox.zarinpal.com" : "www.zarinpal.com") + @"/pg/rest/WebGate/PaymentVerification.json", data);

            Verification result = await sendData.Post();

            return result;
        }
    }
}
