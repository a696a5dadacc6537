/*
 * Internal contract for starting and verifying payments; Request accepts any object, and Payment
 * dispatches on its runtime type.
 */
using Dto.Payment;
using Dto.Response.Payment;
using System.Threading.Tasks;
using static ZarinPal.Class.Payment;

namespace ZarinPal.Interface
{
    interface IPayment
    {
        Task<Dto.Response.Payment.Request> Request(object data, Mode mode);
        Task<Verification> Verification(DtoVerification data, Mode mode);
    }
}
