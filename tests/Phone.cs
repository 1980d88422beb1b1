using System;
using System.IO;
using System.Net.Http;
using System.Text;
using Android.Headless;
using Dalvaren.Stubs.Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dalvaren.Tests
{
    /// <summary>
    /// The app launched from SplashActivity on the stand-in device, against the stand-in service
    /// (one for the whole run, as Configuration reads its address once). Each phone is a new
    /// process for the app: its statics start empty, and its device folder is its own.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        public static readonly DalvarenService Service = _StartService();

        public HeadlessDevice Device { get; private set; }
        public string Home { get; }

        static DalvarenService _StartService()
        {
            var service = DalvarenService.Start("http://127.0.0.1:0");
            Environment.SetEnvironmentVariable("DALVAREN_BASE_URL", service.BaseUrl);
            return service;
        }

        public Phone(string launch = null, string home = null)
        {
            _ = Service;
            Home = home ?? Path.Combine(Path.GetTempPath(), "dalvaren-test-" + Guid.NewGuid().ToString("N"));
            Start(launch);
        }

        /// <summary>Starts the app again in a new process on the same device folder.</summary>
        public void Start(string launch = null)
        {
            Device?.Quit();
            MobileApp.App.ViewModel = null;
            Device = HeadlessDevice.Start(typeof(MobileApp.Droid.MainActivity).Assembly, Home);
            Device.Launch(launch);
        }

        public static string NewEmail() => $"user-{Guid.NewGuid():N}@example.com";

        /// <summary>An account made through the service's own sign-up, as another phone would.</summary>
        public static string ExistingAccount(string password)
        {
            var email = NewEmail();
            var body = $"{{\"AccountType\":\"P\",\"Email\":\"{email}\",\"PW\":\"{password}\",\"TermsOptIn\":true}}";
            new HttpClient().PostAsync(Service.BaseUrl + "api/v1/mobile/signup", new StringContent(body, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
            return email;
        }

        public static void SeeWebViewAtLoginAddress(Phone phone) => phone.See("WebView mobileweb " + Service.BaseUrl + "user/ssl?idx=");

        /// <summary>A new phone signed in through the Login page, showing the web view.</summary>
        public static Phone SignedIn(string home = null)
        {
            var phone = new Phone(home: home);
            phone.See("[screen] Login").Do($"type txtEmail {ExistingAccount("pw")}").Do("type txtPassword pw").Do("tap btnSignIn");
            SeeWebViewAtLoginAddress(phone);
            return phone;
        }

        public Phone Do(string command)
        {
            Device.Command(command);
            return this;
        }

        public Phone See(string text, int seconds = 30)
        {
            Assert.True(Device.Wait(text, seconds), $"not seen: {text}\n--- device output ---\n{Device.Output}");
            return this;
        }

        /// <summary>What the screen shows now.</summary>
        public string Screen()
        {
            var before = Device.Output.Length;
            Device.Command("screen");
            return Device.Output.Substring(before);
        }

        public void Dispose()
        {
            Device.Quit();
            Directory.Delete(Home, true);
        }
    }
}
