/*
 * Contract for refreshing a payment authority, with the gateway host chosen by Mode.
 */
using Dto.Payment;
using Dto.Response.Payment;
using System.Threading.Tasks;
using static ZarinPal.Class.Payment;

namespace ZarinPal.Interface
{
    public interface IAuthority
    {
        Task<Verification> Refresh(DtoRefreshAuthority data, Mode mode);
    }
}
