// Runs the payment client's jobs in sandbox mode: dotnet run --project 001_ZarinPal/example -- MERCHANT AMOUNT
using Dto.Other;
using Dto.Payment;
using ZarinPal.Class;
using static ZarinPal.Class.Payment;

// Missing arguments give an empty merchant and an amount of 0; a non-numeric amount makes
// long.Parse throw a FormatException.
string merchant = args.Length > 0 ? args[0] : "";
long amount = args.Length > 1 ? long.Parse(args[1]) : 0;
var expose = new Expose();

var request = await expose.CreatePayment().Request(new DtoRequest { MerchantID = merchant, Amount = amount, Description = "example", CallbackURL = "http://127.0.0.1/callback" }, Mode.sandbox);
Console.WriteLine($"Request: Status {request.Status}, Authority {request.Authority}");

// This sends the same request with the extra AdditionalData field; its authority is only printed
// and never verified.
var extra = await expose.CreatePayment().Request(new DtoRequestWithExtra { MerchantID = merchant, Amount = amount, Description = "example", CallbackURL = "http://127.0.0.1/callback", AdditionalData = "{}" }, Mode.sandbox);
Console.WriteLine($"Request with extra data: Status {extra.Status}, Authority {extra.Authority}");

// Verification and Refresh reuse the authority of the first request, so that request has to run
// first; if it failed, the authority sent may be null or empty.
var verification = await expose.CreatePayment().Verification(new DtoVerification { MerchantID = merchant, Authority = request.Authority, Amount = amount }, Mode.sandbox);
Console.WriteLine($"Verification: Status {verification.Status}, RefID {verification.RefID}");

var refresh = await expose.CreateAuthority().Refresh(new DtoRefreshAuthority { MerchantID = merchant, Authority = request.Authority, ExpireIn = 1800 }, Mode.sandbox);
Console.WriteLine($"Refresh: Status {refresh.Status}");

var unverified = await expose.CreateTransactions().GetUnverified(new DtoMerchant { MerchantID = merchant }, Mode.sandbox);
// A null Authorities list prints as nothing, because string.Join would throw on null.
Console.WriteLine($"Unverified: Status {unverified.Status}, Authorities {string.Join(", ", unverified.Authorities ?? new List<string>())}");
