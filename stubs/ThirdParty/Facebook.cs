// Stand-in for the Facebook Unity SDK (namespaces Facebook and Facebook.MiniJSON), only the members FacebookUtil.cs uses.
// Facebook sign-in is an outside service: this stand-in initialises (calls the init delegate) and is never logged in.
// Login and AppRequest answer with an error result; API calls need a session, so they are recorded and never answered.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isGameShown);
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod { GET, POST }

	public class FBResult
	{
		public FBResult(string text, string error) { Text = text; Error = error; }
		public string Text { get; private set; }
		public string Error { get; private set; }
	}

	public static class FB
	{
		const string NotLoggedIn = "Not logged in: Facebook sign-in is not available";

		public static bool IsLoggedIn { get { return false; } }
		public static string UserId { get { return string.Empty; } }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
		{
			if (onInitComplete != null) onInitComplete();
		}

		public static void Login(string scope, FacebookDelegate callback)
		{
			if (callback != null) callback(new FBResult(string.Empty, NotLoggedIn));
		}

		public static void Logout() {}

		public static void API(string query, HttpMethod method, FacebookDelegate callback)
		{
			API(query, method, callback, null);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm formData)
		{
		}

		public static void AppRequest(string message, string[] to, string data, List<object> filters, string[] excludeIds,
			string maxRecipients, string title, FacebookDelegate callback)
		{
			if (callback != null) callback(new FBResult(string.Empty, NotLoggedIn));
		}
	}
}

namespace Facebook.MiniJSON
{
	// JSON text to Dictionary<string,object> / List<object> / long / double / string / bool / null, as MiniJSON gives.
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (string.IsNullOrEmpty(json)) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return Convert(doc.RootElement);
			}
			catch (JsonException) { return null; }
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l)) return l;
					return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
