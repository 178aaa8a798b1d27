// Stand-in for Firebase Cloud Messaging on the phone: the instance token, made once per phone
// in the background, and the messaging service that it and the data messages reach.
using System;
using System.Collections.Generic;

namespace Firebase.Iid
{
    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>Null until it has been made; asking starts that.</summary>
        public string Token
        {
            get
            {
                var token = Android.Phone.Current.FirebaseToken;
                if (token == null)
                    Android.Phone.Current.MakeFirebaseToken();
                return token;
            }
        }
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage
    {
        public RemoteMessage(IDictionary<string, string> data) => Data = data;
        public IDictionary<string, string> Data { get; }
    }

    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
        public virtual void OnNewToken(string token) { }
    }
}
