// Stand-in for the Facebook sign-in service (Facebook.Unity), which is not rebuilt: the calls the
// game makes succeed while the device is online and fail without a network; each one is reported.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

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

    public interface IAppRequestResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    class Result : ILoginResult, IShareResult, IAppRequestResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public Texture2D Texture { get; set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        static Result Answer(string call)
        {
            Result r = new Result();
            if (Application.internetReachability == NetworkReachability.NotReachable)
                r.Error = "no network";
            Engine.Log("[facebook] " + call + (r.Error == null ? "" : " failed: " + r.Error));
            return r;
        }

        /// <summary>
        /// This stub marks the SDK initialized and calls back at once, while the real FB.Init
        /// finishes asynchronously.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        /// <summary>
        /// This stub ignores the permissions, shows no login dialog and calls back before
        /// returning, while the real SDK answers after its dialog closes.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Result r = Answer("log in");
            if (r.Error == null)
                IsLoggedIn = true;
            if (callback != null)
                callback(r);
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
            Engine.Log("[facebook] log out");
        }

        public static void AppRequest(string message, FacebookDelegate<IAppRequestResult> callback = null)
        {
            Result r = Answer("invite: " + message);
            if (callback != null)
                callback(r);
        }

        /// <summary>
        /// This stub answers before returning and never reports Cancelled, while the real SDK
        /// answers after the share dialog closes.
        /// </summary>
        public static void ShareLink(string contentTitle, FacebookDelegate<IShareResult> callback)
        {
            Result r = Answer("share: " + contentTitle);
            if (callback != null)
                callback(r);
        }

        // "/me/picture" answers a blank 50 by 50 picture for the logged-in player.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Result r = Answer("api " + query);
            if (r.Error == null && !IsLoggedIn)
                r.Error = "not logged in";
            if (r.Error == null)
            {
                r.Texture = new Texture2D(50, 50);
                r.Texture.name = "profile picture";
            }
            callback(r);
        }
    }
}
