/*
 * Abstract factory declaring creators for the payment, authority and transaction service objects.
 */
using ZarinPal.Class;

namespace ZarinPal.Abstract
{
    public abstract class AbstractExpose
    {
        public abstract Payment CreatePayment();

        public abstract Authority CreateAuthority();

        public abstract Transactions CreateTransactions();

        protected AbstractExpose()
        { }
    }
}
