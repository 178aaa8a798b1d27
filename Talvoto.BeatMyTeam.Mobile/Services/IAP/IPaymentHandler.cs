/*
 * Declares one async operation that takes a payment URL and yields a string.
 */
using System.Threading.Tasks;

namespace Talvoto.BeatMyTeam.Mobile.Services.IAP
{
    public interface IPaymentHandler
    {
        Task<string> HandlePaymentUrlAsync(string url);
    }
}
