/*
 * Reply to a payment request: a numeric status and the issued authority string.
 */
namespace Dto.Response.Payment
{
    public class Request
    {
        public int Status { get; set; }
        public string Authority { get; set; }
    }
}
