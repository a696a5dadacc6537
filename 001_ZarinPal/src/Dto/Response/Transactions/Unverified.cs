/*
 * Reply that lists a merchant's unverified authorities; if the list is absent from the JSON,
 * Authorities stays null.
 */
using System.Collections.Generic;

namespace Dto.Response.Transactions
{
    public class Unverified
    {
        public int Status { get; set; }
        public List<string> Authorities { get; set; }
    }
}
