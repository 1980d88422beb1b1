// Stand-in for Plugin.Share (not served here): the device's share sheet, printed to the console.
using System;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }

    public interface IShare
    {
        Task<bool> Share(ShareMessage message);
    }
}

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static bool IsSupported => true;

        public static IShare Current { get; } = new ShareSheet();

        class ShareSheet : IShare
        {
            /// <summary>
            /// No platform share dialog opens here, so nothing waits on the user and the task
            /// completes at once.
            /// </summary>
            public Task<bool> Share(ShareMessage message)
            {
                Console.WriteLine($"[share] title: {message.Title} | text: {message.Text} | url: {message.Url}");
                return Task.FromResult(true);
            }
        }
    }
}
