using Dto.Other;
using Dto.Payment;
using ZarinPal.Class;
using static ZarinPal.Class.Payment;

namespace Tests;

public class ZarinPalTests
{
    private const string Merchant = "5e8b2a10-7c3d-4f6e-9a1b-2c3d4e5f6a7b";
    private readonly Expose _expose = new Expose();

    /// <summary>
    /// Reading the field runs StandIns' static initializer, so the stubs are started and
    /// ZARINPAL_BASE_URL is set before any test here sends a request.
    /// </summary>
    public ZarinPalTests() => _ = StandIns.Url;

    private Task<Dto.Response.Payment.Request> NewRequest(string merchant = Merchant) =>
        _expose.CreatePayment().Request(new DtoRequest { MerchantID = merchant, Amount = 1000, Description = "d", CallbackURL = "http://127.0.0.1/cb" }, Mode.sandbox);

    [Fact]
    public async Task PlainRequestGivesAnAuthority()
    {
        var result = await NewRequest();
        Assert.Equal(100, result.Status);
        Assert.Equal(36, result.Authority.Length);
    }

    [Fact]
    public async Task RequestWithExtraGivesAnAuthority()
    {
        var result = await _expose.CreatePayment().Request(new DtoRequestWithExtra { MerchantID = Merchant, Amount = 500, AdditionalData = "{\"a\":1}" }, Mode.zarinpal);
        Assert.Equal(100, result.Status);
        Assert.Equal(36, result.Authority.Length);
    }

    [Fact]
    public async Task DataOfAnotherTypeGivesTheEmptyRequest()
    {
        // DtoMerchant is not a request type, so the result is the empty one, with status 0 and no
        // authority.
        var result = await _expose.CreatePayment().Request(new DtoMerchant { MerchantID = Merchant }, Mode.sandbox);
        Assert.Equal(0, result.Status);
        Assert.Null(result.Authority);
    }

    [Fact]
    public async Task VerificationOfANewAuthorityIsUnpaid()
    {
        var request = await NewRequest();
        var result = await _expose.CreatePayment().Verification(new DtoVerification { MerchantID = Merchant, Authority = request.Authority, Amount = 1000 }, Mode.sandbox);
        Assert.Equal(-21, result.Status);
        Assert.Equal(0, result.RefID);
    }

    [Fact]
    public async Task RefreshOfANewAuthorityGives100()
    {
        var request = await NewRequest();
        var result = await _expose.CreateAuthority().Refresh(new DtoRefreshAuthority { MerchantID = Merchant, Authority = request.Authority, ExpireIn = 1800 }, Mode.sandbox);
        Assert.Equal(100, result.Status);
    }

    [Fact]
    public async Task UnverifiedListsTheMerchantsAuthorities()
    {
        // A fresh merchant id keeps authorities made by other tests out of the list, so it should
        // hold exactly these two.
        var merchant = Guid.NewGuid().ToString();
        var first = await NewRequest(merchant);
        var second = await NewRequest(merchant);
        var result = await _expose.CreateTransactions().GetUnverified(new DtoMerchant { MerchantID = merchant }, Mode.sandbox);
        Assert.Equal(100, result.Status);
        // Both sides are sorted, so the order in which the authorities come back does not matter.
        Assert.Equal(new[] { first.Authority, second.Authority }.OrderBy(a => a), result.Authorities.OrderBy(a => a));
    }
}
