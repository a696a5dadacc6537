/*
 * Contract for listing a merchant's unverified transactions from the sandbox or live gateway.
 */
using Dto.Other;
using Dto.Response.Transactions;
using System.Threading.Tasks;
using static ZarinPal.Class.Payment;

namespace ZarinPal.Interface
{
    public interface ITransactions
    {
        Task<Unverified> GetUnverified(DtoMerchant data, Mode mode);
    }
}
