/*
 * Strategy contract: each implementation builds and sends one payment request.
 */
using System.Threading.Tasks;

namespace ZarinPal.Strategy.Interface
{
    public interface IRequest
    {
        Task<Dto.Response.Payment.Request> Request();
    }
}
