// Stand-in for the Facebook SDK, a sign-in service that is not rebuilt here. Login signs in the
// profile that the environment variable FB_USER holds as JSON, e.g.
// {"id":"7","first_name":"Ann","last_name":"Lee","email":"ann@example.com"}, and API answers it;
// without FB_USER the sign-in is cancelled. Events and posts are printed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FBResult {
	public string Error;
	public string Text;
}

public static class FB {
	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; }

	private static string profile;

	public static void Init(Action onInitComplete) {
		IsInitialized = true;
		onInitComplete();
	}

	public static void Login(string scope, Action<FBResult> callback) {
		profile = Environment.GetEnvironmentVariable("FB_USER");
		IsLoggedIn = !string.IsNullOrEmpty(profile);
		UserId = IsLoggedIn ? Convert.ToString(((Dictionary<string, object>)MiniJSON.Json.Deserialize(profile))["id"]) : null;
		callback(new FBResult { Text = profile, Error = IsLoggedIn ? null : "Login cancelled" });
	}

	public static void API(string query, Facebook.Unity.HttpMethod method, Action<FBResult> callback) {
		callback(IsLoggedIn ? new FBResult { Text = profile } : new FBResult { Error = "Not signed in" });
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription,
			string picture, string mediaSource, string actionName, string actionLink, string reference) {
		Debug.Log("Facebook post: " + linkName + " " + link);
	}

	public static class AppEvents {
		public static void LogEvent(string logEvent) {
			Debug.Log("Facebook event: " + logEvent);
		}
	}
}

namespace Facebook.Unity {
	public enum HttpMethod { GET, POST, DELETE }
}
