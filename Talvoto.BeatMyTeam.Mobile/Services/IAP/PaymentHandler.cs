/*
 * Base for payment handlers, with a factory that picks the handler by provider name.
 */
using System;
using System.Threading.Tasks;

namespace Talvoto.BeatMyTeam.Mobile.Services.IAP
{
    public abstract class PaymentHandler : IPaymentHandler
    {
        public abstract Task<string> HandlePaymentUrlAsync(string url);

        public static IPaymentHandler GetHandler(string providerType)
        {
            // ToLower makes 'GooglePlay' match 'googleplay'; a null providerType throws
            // NullReferenceException, and any unlisted name throws a plain Exception.
            switch (providerType.ToLower())
            {
                case "bkash":
                    return new BKashPaymentHandler();
                case "googleplay":
                    return new GooglePaymentHandler();
                default:
                    throw new Exception($"Handler not implemented for {providerType}");
            }
        }
    }
}
