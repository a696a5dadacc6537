/*
 * Concrete factory that returns a fresh Payment, Authority or Transactions instance on every call;
 * nothing is cached or shared.
 */
using ZarinPal.Abstract;

namespace ZarinPal.Class
{
    public class Expose : AbstractExpose
    {
        public override Payment CreatePayment()
        {
            return new Payment();
        }

        public override Authority CreateAuthority()
        {
            return new Authority();
        }

        public override Transactions CreateTransactions()
        {
            return new Transactions();
        }
    }
}
