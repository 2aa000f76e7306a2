using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

// Named by drClient and drConsole; no type of theirs is needed.
namespace DR_Enums {}
namespace DR_Responses {}

/// <summary>
/// Helpers shared by the services: signatures, JSON, API addresses, the handling of the server's
/// answers and the editor's sign-in.
/// </summary>
public class drUtil : MonoBehaviour
{
	public static class drSha1
	{
		/// <summary>
		/// Lowercase hex SHA-1 of the UTF-8 bytes, as the server rebuilds the signatures.
		/// </summary>
		public static string Sha1(string input)
		{
			return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
		}
	}

	public static class drJSON
	{
		public static string JsonEncode(object value)
		{
			return JsonSerializer.Serialize(value);
		}

		/// <summary>
		/// Objects become Hashtables and arrays ArrayLists; whole numbers become ints (longs when too
		/// large) and other numbers doubles.
		/// </summary>
		public static object JsonDecode(string json)
		{
			using(JsonDocument document = JsonDocument.Parse(json))
			{
				return Decode(document.RootElement);
			}
		}

		private static object Decode(JsonElement element)
		{
			switch(element.ValueKind)
			{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach(JsonProperty property in element.EnumerateObject()) table[property.Name] = Decode(property.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach(JsonElement item in element.EnumerateArray()) list.Add(Decode(item));
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				if(element.TryGetInt32(out int i)) return i;
				if(element.TryGetInt64(out long l)) return l;
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}

	public static string BuildUrl(string route)
	{
		return BuildUrl(route, "");
	}

	public static string BuildUrl(string route, string parameters)
	{
		return drClient.apiUrl + drClient.apiVersion + "/" + route + parameters;
	}

	/// <summary>
	/// The server answers {"success": true, "result": ...} or {"success": false, "error": "..."}.
	/// On a transport error or an error answer this logs "Error: caller(): ..." and returns null;
	/// else the result as the type asked for: int, string, Hashtable or ArrayList.
	/// </summary>
	public static object ProcessRequest(WWW www, string caller, Type type)
	{
		if(www.error != null)
		{
			drClient.Log("Error: " + caller + "(): " + www.error);
			return null;
		}

		Hashtable answer = null;
		try { answer = drJSON.JsonDecode(www.text) as Hashtable; }
		catch(JsonException) {}

		if(answer == null || !(answer["success"] is bool))
		{
			drClient.Log("Error: " + caller + "(): Unreadable answer: " + www.text);
			return null;
		}
		if((bool)answer["success"] == false)
		{
			drClient.Log("Error: " + caller + "(): " + answer["error"]);
			return null;
		}

		object result = answer["result"];
		if(type == typeof(int)) return Convert.ToInt32(result, CultureInfo.InvariantCulture);
		if(type == typeof(string)) return Convert.ToString(result, CultureInfo.InvariantCulture) ?? "";
		if(type.IsInstanceOfType(result)) return result;

		drClient.Log("Error: " + caller + "(): Expected " + type.Name + " but got: " + www.text);
		return null;
	}

	/// <summary>
	/// Signs in with an account's username and password, for the editor, which has no web page
	/// whose session the server knows.
	/// </summary>
	public IEnumerator FetchSession(string username, string password)
	{
		string sig = drSha1.Sha1(drClient.secretKey + drClient.versionId + username);

		WWWForm form = new WWWForm();
		form.AddField("_versionId", drClient.versionId);
		form.AddField("_sig", sig);
		form.AddField("username", username);
		form.AddField("password", password);

		WWW www = new WWW(BuildUrl("session/sign-in/"), form);
		yield return www;

		if(ProcessRequest(www, "drUtil.FetchSession", typeof(Hashtable)) != null)
		{
			drClient.Log("Signed in as " + username);
		}
	}
}
