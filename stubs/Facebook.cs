// Stand-in for the sign-in and share service (Facebook.Unity): no account is behind it. Logging in
// always succeeds and a share is printed and answered as posted.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// FB calls each callback before returning, with no error or cancel, whereas the real SDK
    /// answers only after its dialog closes.
    /// </summary>
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    class Result : ILoginResult, IShareResult
    {
        public string Error { get { return null; } }
        public bool Cancelled { get { return false; } }
    }

    public static class FB
    {
        public static bool IsLoggedIn { get; private set; }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            IsLoggedIn = true;
            Console.WriteLine("FB login: " + string.Join(",", permissions));
            callback(new Result());
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            Console.WriteLine("FB share: " + link + " \"" + linkName + "\" " + linkDescription + " " + picture);
            callback(new Result());
        }
    }
}
