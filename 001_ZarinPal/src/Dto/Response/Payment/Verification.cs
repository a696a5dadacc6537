/*
 * Reply to a verification: a numeric status and RefID, a long reference number.
 */
namespace Dto.Response.Payment
{
    public class Verification
    {
        public int Status { get; set; }
        public long RefID { get; set; }
    }
}
