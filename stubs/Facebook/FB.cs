// Stand-in for the Facebook SDK (Facebook.Unity): sign-in, Graph API, app requests and sharing answered from a JSON graph file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }
    public interface IAppRequestResult : IResult { }
    public interface IShareResult : IResult { string PostId { get; } }
    public interface IAppLinkResult : IResult { }

    class Result : ILoginResult, IGraphResult, IAppRequestResult, IShareResult, IAppLinkResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public Texture2D Texture { get; set; }
        public string PostId { get; set; }

        public Result(Dictionary<string, object> dict)
        {
            ResultDictionary = dict;
            RawResult = dict == null ? null : Json.Serialize(dict);
        }

        public static Result Fail(string error) { return new Result(null) { Error = error }; }

        public override string ToString() { return Error != null ? "Error: " + Error : RawResult; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
        public string TokenString { get; internal set; }
    }

    public static class Constants
    {
        /// <summary>
        /// Fixed to false here; the real Constants.IsMobile is true on Android and iOS.
        /// </summary>
        public static bool IsMobile { get { return false; } }
    }

    public static class FB
    {
        static string graphFile;
        static Dictionary<string, object> user, appLink;
        static List<Dictionary<string, object>> friends, invitable, requests;
        static int lastId;

        // Setting the path forgets the loaded graph and the session; FB.Init loads it again.
        public static string GraphFile
        {
            get { return graphFile; }
            set { graphFile = value; user = null; AccessToken.CurrentAccessToken = null; }
        }

        public static string AppId { get; private set; }
        public static bool IsInitialized { get { return user != null; } }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }
        static string Me { get { return (string)user["id"]; } }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            // Here Init needs no app id and reads a JSON graph file; the real FB.Init uses the
            // app's configured id and contacts Facebook.
            if (!IsInitialized) Load();
            // onHideUnity is never called here; the real SDK calls it when a Facebook dialog
            // covers or uncovers the game.
            Engine.NextFrame(() => { if (onInitComplete != null) onInitComplete(); });
        }

        static void Load()
        {
            string path = graphFile ?? Environment.GetEnvironmentVariable("FB_GRAPH");
            var root = path != null && File.Exists(path) ? Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object> : null;
            if (root == null || !(root.GetValueOrDefault("user") is Dictionary<string, object>))
            {
                Debug.LogError("FB.Init: no readable graph file (FB.GraphFile or FB_GRAPH): " + path);
                return;
            }
            AccessToken.CurrentAccessToken = null;
            AppId = root.GetValueOrDefault("app_id") as string ?? "0";
            appLink = root.GetValueOrDefault("app_link") as Dictionary<string, object>;
            friends = Items(root, "friends");
            invitable = Items(root, "invitable_friends");
            requests = Items(root, "apprequests");
            lastId = 0;
            user = (Dictionary<string, object>)root["user"];
            foreach (var r in requests)
            {
                if (!r.ContainsKey("id")) r["id"] = NewId();
                if (!r.ContainsKey("to")) r["to"] = new Dictionary<string, object> { { "id", Me }, { "name", Name(user) } };
                if (!r.ContainsKey("created_time")) r["created_time"] = Now();
            }
        }

        static List<Dictionary<string, object>> Items(Dictionary<string, object> root, string key)
        {
            var list = root.GetValueOrDefault(key) as List<object> ?? new List<object>();
            return list.OfType<Dictionary<string, object>>().ToList();
        }

        static string NewId() { return (++lastId).ToString(); }
        static string Now() { return DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'+0000'", System.Globalization.CultureInfo.InvariantCulture); }
        static string Name(Dictionary<string, object> p) { return p.GetValueOrDefault("first_name") + " " + p.GetValueOrDefault("last_name"); }

        // Why a call that needs the network (and, when asked, a session) can't go on now, or null.
        static string Blocked(bool needLogin)
        {
            if (!IsInitialized) return "Facebook SDK is not initialized";
            if (!Engine.Online) return "Network unreachable";
            if (needLogin && !IsLoggedIn) return "An active access token must be used";
            return null;
        }

        static void Answer<T>(FacebookDelegate<T> callback, Result result) where T : IResult
        {
            Engine.NextFrame(() => { if (callback != null) callback((T)(IResult)result); });
        }

        /// <summary>
        /// Does nothing here; the real ActivateApp logs an app activation event to Facebook.
        /// </summary>
        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string error = Blocked(false);
            if (error != null) { Answer(callback, Result.Fail(error)); return; }
            // No login dialog appears: permissions are only echoed back, and the token is a random
            // string for the graph file's user. The real call asks the person to sign in and grant
            // the permissions.
            var token = new AccessToken { UserId = Me, TokenString = "EAA" + Guid.NewGuid().ToString("N") };
            AccessToken.CurrentAccessToken = token;
            Answer(callback, new Result(new Dictionary<string, object> {
                { "user_id", token.UserId }, { "access_token", token.TokenString },
                { "granted_permissions", string.Join(",", permissions ?? new string[0]) } }));
        }

        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            string error = Blocked(true);
            // Answered locally from the graph file for a few paths; the real call sends the
            // request to the Graph API.
            Answer(callback, error != null ? Result.Fail(error) : Graph(query));
        }

        static Result Graph(string query)
        {
            int q = query.IndexOf('?');
            string[] parts = (q < 0 ? query : query.Substring(0, q)).Trim('/').Split('/');
            var args = new Dictionary<string, string>();
            if (q >= 0)
                foreach (string kv in query.Substring(q + 1).Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    int e = kv.IndexOf('=');
                    args[e < 0 ? kv : kv.Substring(0, e)] = e < 0 ? "" : Uri.UnescapeDataString(kv.Substring(e + 1));
                }
            string id = parts[0] == "me" ? Me : parts[0];
            string edge = parts.Length > 1 ? parts[1] : null;

            if (args.GetValueOrDefault("method") == "delete")
            {
                int i = requests.FindIndex(r => (string)r["id"] == id);
                if (i < 0) return Result.Fail("Unknown request id: " + id);
                requests.RemoveAt(i);
                return new Result(new Dictionary<string, object> { { "success", true } });
            }
            var person = Person(id);
            if (person == null) return Result.Fail("Unknown id: " + id);
            if (edge == null) return new Result(Fields(person, args));
            if (edge == "picture") return new Result(null) { Texture = Picture(id, args) };

            List<Dictionary<string, object>> list = id != Me ? null
                : edge == "friends" ? friends
                : edge == "invitable_friends" ? invitable
                : edge == "apprequests" ? requests.Where(r => (r["to"] as Dictionary<string, object>)?.GetValueOrDefault("id") as string == Me).ToList()
                : null;
            if (list == null) return Result.Fail("Unsupported path: " + query);

            int limit = args.ContainsKey("limit") ? int.Parse(args["limit"]) : int.MaxValue;
            var data = list.Take(limit).Select(p => edge == "apprequests" ? p : Fields(p, args)).Cast<object>().ToList();
            return new Result(new Dictionary<string, object> { { "data", data } });
        }

        static Dictionary<string, object> Person(string id)
        {
            if (id == Me) return user;
            return friends.Concat(invitable).FirstOrDefault(p => p.GetValueOrDefault("id") as string == id);
        }

        // The asked fields of a person (default id,name); "picture" becomes {data:{url}}.
        static Dictionary<string, object> Fields(Dictionary<string, object> person, Dictionary<string, string> args)
        {
            var d = new Dictionary<string, object>();
            foreach (string f in (args.GetValueOrDefault("fields") ?? "id,name").Split(','))
            {
                string key = f.Split('.', '(')[0];
                if (key == "name") d[key] = Name(person);
                else if (key == "picture")
                    d[key] = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", person.GetValueOrDefault("picture") ?? "" } } } };
                else if (person.ContainsKey(key)) d[key] = person[key];
            }
            return d;
        }

        // A plain square of a colour derived from the id.
        static Texture2D Picture(string id, Dictionary<string, string> args)
        {
            int w = args.ContainsKey("width") ? int.Parse(args["width"]) : 50;
            int h = args.ContainsKey("height") ? int.Parse(args["height"]) : w;
            uint hash = 2166136261;
            foreach (char c in id) hash = (hash ^ c) * 16777619;
            var col = new Color((hash & 255) / 255f, (hash >> 8 & 255) / 255f, (hash >> 16 & 255) / 255f, 1f);
            var tex = new Texture2D(w, h);
            tex.name = id + "_picture";
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++) tex.SetPixel(x, y, col);
            tex.Apply();
            return tex;
        }

        // With no recipients named, the dialog's choice is every friend not excluded, up to maxRecipients.
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            // No dialog opens here; the real AppRequest lets the person choose recipients and
            // send.
            string error = Blocked(true);
            if (error != null) { Answer(callback, Result.Fail(error)); return; }
            var ids = (to != null && to.Any() ? to : friends.Select(f => (string)f["id"]))
                .Where(i => excludeIds == null || !excludeIds.Contains(i)).Take(maxRecipients ?? int.MaxValue).ToList();
            string request = NewId();
            foreach (string r in ids)
            {
                var p = Person(r);
                requests.Add(new Dictionary<string, object> {
                    { "id", request + "_" + r }, { "message", message }, { "data", data ?? "" },
                    { "from", new Dictionary<string, object> { { "id", Me }, { "name", Name(user) } } },
                    { "to", new Dictionary<string, object> { { "id", r }, { "name", p != null ? Name(p) : "" } } },
                    { "created_time", Now() } });
            }
            Debug.Log("FB.AppRequest: " + title + " \"" + message + "\" data " + data + " to " + string.Join(",", ids));
            Answer(callback, new Result(new Dictionary<string, object> { { "request", request }, { "to", ids.Cast<object>().ToList() } }));
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "",
            Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Share("FB.ShareLink: ", callback, contentURL, contentTitle, contentDescription, photoURL);
        }

        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "",
            string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            Share("FB.FeedShare: ", callback, link, linkName, linkCaption, linkDescription, picture, mediaSource, toId);
        }

        static void Share(string what, FacebookDelegate<IShareResult> callback, params object[] parts)
        {
            // No share dialog opens and nothing is posted: the content is logged and a post id is
            // built from the user id and a counter. The real calls show Facebook's share dialog.
            string error = Blocked(false);
            if (error != null) { Answer(callback, Result.Fail(error)); return; }
            Debug.Log(what + string.Join(" | ", parts.Select(p => p == null ? "" : p.ToString()).Where(p => p != "")));
            string post = Me + "_" + NewId();
            Answer(callback, new Result(new Dictionary<string, object> { { "postId", post } }) { PostId = post });
        }

        // The link the app was opened with: the graph file's "app_link" {url, ref}, if any.
        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            if (!IsInitialized) { Answer(callback, Result.Fail("Facebook SDK is not initialized")); return; }
            var d = appLink != null ? new Dictionary<string, object>(appLink) : new Dictionary<string, object>();
            Answer(callback, new Result(d));
        }

        public static class Mobile
        {
            /// <summary>
            /// Gives the same link as GetAppLink; the real call fetches the deferred link data tied
            /// to an install.
            /// </summary>
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null) { GetAppLink(callback); }
        }
    }
}
