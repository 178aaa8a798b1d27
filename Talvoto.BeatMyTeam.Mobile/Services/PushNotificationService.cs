/*
 * Registers a device for push notifications by posting the registration as JSON to the configured
 * push server.
 */
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Talvoto.BeatMyTeam.Mobile.Models;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;

namespace Talvoto.BeatMyTeam.Mobile.Services
{
    public class PushNotificationService
    {
        private readonly HttpClient client = new HttpClient();
        private ServiceConfiguration _serviceConfiguration;
        public PushNotificationService(ServiceConfiguration serviceConfiguration)
        {
            _serviceConfiguration = serviceConfiguration;
        }
        public Task<HttpResponseMessage> Register(PushNotificationRegistration registration)
        {
            // Newtonsoft writes the Platform enum as its number, 1 or 2.
            var json = JsonConvert.SerializeObject(registration);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            // Plain concatenation, so the PushNotificationServer setting needs a trailing '/' for
            // 'register' to form its own path segment; the response is returned unchecked.
            return client.PostAsync(_serviceConfiguration.PushNotificationServer + "register", content);
        }
    }
}
