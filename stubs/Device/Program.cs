// The stand-in phone's launcher: starts the app's main activity and reads commands.
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Android;

var phone = new Phone(Assembly.Load("Talvoto.BeatMyTeam.Mobile.Droid"));
phone.Launch();
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Trim().Split(' ', 2);
    var rest = words.Length > 1 ? words[1].Trim() : "";
    switch (words[0])
    {
        case "":
            break;
        case "screen":
            Console.Write(phone.Screen());
            break;
        case "tap":
            if (!phone.Tap(rest))
                Console.WriteLine($"nothing visible shows \"{rest}\"");
            break;
        case "navigate":
            phone.Navigate(rest);
            break;
        case "network":
            phone.SetNetwork(rest == "on");
            break;
        case "account":
            var a = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 5 && a[0] == "facebook")
                phone.FacebookAccount = new Xamarin.Facebook.Profile { Id = a[1], FirstName = a[2], LastName = a[3], Email = a[4] };
            else if (a.Length == 4 && a[0] == "google")
                phone.GoogleAccount = new Android.Gms.Auth.Api.SignIn.GoogleSignInAccount { Id = a[1], DisplayName = a[2], Email = a[3] };
            else
                Console.WriteLine("account facebook ID FIRST LAST EMAIL | account google ID NAME EMAIL");
            break;
        case "push":
            phone.Push(Regex.Matches(rest, @"(\w+)=(?:""([^""]*)""|(\S*))").ToDictionary(
                m => m.Groups[1].Value, m => m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value));
            break;
        case "notifications":
            lock (phone.Notifications.Shade)
                foreach (var (id, notification) in phone.Notifications.Shade)
                    Console.WriteLine($"{id}: {notification}");
            break;
        case "open":
            if (!phone.Open(int.Parse(rest)))
                Console.WriteLine($"no notification {rest}");
            break;
        case "wait":
            Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest)));
            break;
        case "quit":
            phone.Dispose();
            return;
        default:
            Console.WriteLine("commands: screen, tap TEXT, navigate URL, network off|on, account ..., push KEY=VALUE ..., notifications, open ID, wait SECONDS, quit");
            break;
    }
}
phone.Dispose();
