using UnityEngine;
using System.Collections;

public class drDataStore : MonoBehaviour
{
	/// <summary>
	/// Save the specified userData for the local user.
	/// </summary>
	/// <param name="userData">User data.</param>
	public void Save (object userData) {
		// A null userId saves for the local user.
		Save(null, userData);
	}

	/// <summary>
	/// Save the specified userId and userData.
	/// </summary>
	/// <param name="userId">User identifier.</param>
	/// <param name="userData">User data.</param>
	public void Save (int? userId, object userData) {

		//-- Encode into JSON
		string _encodedObject = drUtil.drJSON.JsonEncode(userData);

		//-- Kick off Coroutine
		StartCoroutine(SaveString(userId, _encodedObject));
	}

	/// <summary>
	/// This must run through StartCoroutine; calling it directly only creates the enumerator and
	/// sends nothing.
	/// </summary>
	public IEnumerator SaveString (int? userId, string saveData) {

		//-- Build the SIG
		string _sigString = "";
		if (userId != null) {
			// The signature covers secret key, version, data and then userId, in that order, so
			// the posted fields must carry exactly these strings; reordering or reformatting any
			// part changes the hash.
			_sigString = drClient.secretKey + drClient.versionId + saveData + userId;
		} else {
			// Without a userId the id is left out of both the signature and the form.
			_sigString = drClient.secretKey + drClient.versionId + saveData;
		}

		string _sig = drUtil.drSha1.Sha1(_sigString);

		//-- Set up WWWForm
		WWWForm _w = new WWWForm();
		_w.AddField("_versionId", drClient.versionId);
		_w.AddField("_sig", _sig);
		_w.AddField("data", saveData);

		//-- Add PlayerId
		if (userId != null)
		{
			//-- Apply the userId
			_w.AddField("userId", System.Convert.ToInt32(userId));
		}

		//-- Get our Url
		string _url = drUtil.BuildUrl("datastore/save-user-data/", "");

		//-- Make our Request
		WWW _www = new WWW(_url, _w);
		// Suspends the coroutine until the request finishes.
		yield return _www;

		//-- Process our Response
		object _response = drUtil.ProcessRequest(_www, "drDataStore.SaveById", typeof(int));
		if (_response != null)
		{
			// Only a response of 1 counts as saved; any other number is logged as a failure.
			if (System.Convert.ToInt32(_response) == 1) {
				drClient.Log ("Saved data for user " + userId);
			} else {
				drClient.Log ("Could not save data for user " + userId);
			}
		}
	}


	/// <summary>
	/// Load this userData with no userId
	/// </summary>
	public IEnumerator Load () {
		// Yielding on the inner coroutine lets callers wait until the data has been assigned.
		yield return StartCoroutine(LoadById(null));
	}

	/// <summary>
	/// Loads the data with userId.
	/// </summary>
	/// <param name="userId">User identifier.</param>
	public IEnumerator LoadById (int? userId) {

		//-- Build Request based on userId or not
		string _sigString = "";
		if (userId != null) {

			//-- Build the sig
			_sigString = drClient.secretKey + drClient.versionId + userId;

			//-- Actually build req
			string _sig = drUtil.drSha1.Sha1(_sigString);
			string _params = "?_versionId=" + drClient.versionId;
			_params += "&_sig=" + _sig;
			_params += "&userId=" + userId;

			//-- Get our Url
			string _url = drUtil.BuildUrl("datastore/get-user-data/", _params);

			//-- Make our Request
			WWW _www = new WWW(_url);
			yield return _www;

			//-- Process our Response
			object _response = drUtil.ProcessRequest(_www, "drDataStore.LoadById", typeof(string));
			if (_response == null) {
				yield break;
			}
			// An empty response means nothing is stored, and the user's existing data is left
			// untouched.
			if (_response.ToString ().Length < 1) {
				drClient.Log ("You have no data to load");
				yield break;
			}

			drUser _user = drClient.User.GetUser(System.Convert.ToInt32(userId));
			_user.data = _response.ToString();

			drClient.Log ("Loaded your data: " + _response.ToString ());

		} else {

			//-- Build the sig
			_sigString = drClient.secretKey + drClient.versionId;

			//-- Actually build req
			string _sig = drUtil.drSha1.Sha1(_sigString);
			string _params = "?_versionId=" + drClient.versionId;
			_params += "&_sig=" + _sig;

			//-- Get our Url
			string _url = drUtil.BuildUrl("datastore/get-user-data/", _params);

			//-- Make our Request
			WWW _www = new WWW(_url);
			yield return _www;

			//-- Process our Response
			object _response = drUtil.ProcessRequest(_www, "drDataStore.LoadById", typeof(string));
			if (_response == null) {
				yield break;
			}
			if (_response.ToString ().Length < 1) {
				drClient.Log ("You have no data to load");
				yield break;
			}

			// With no userId, loaded data always goes to the local user.
			drUser _user = drClient.User.localUser;
			_user.data = _response.ToString();

			drClient.Log ("Loaded your data: " + _response.ToString ());
		}
	}

	/// <summary>
	/// Clear all my data.
	/// </summary>
	public IEnumerator ClearMyData () {
		//-- Build the secret
		string _secret = drClient.secretKey + drClient.versionId;

		string _sig = drUtil.drSha1.Sha1(_secret);

		//-- Set up WWWForm
		WWWForm _w = new WWWForm();
		_w.AddField("_versionId", drClient.versionId);
		_w.AddField("_sig", _sig);


		//-- Get our Url
		string _url = drUtil.BuildUrl("datastore/clear/", "");

		//-- Make our Request
		WWW _www = new WWW(_url, _w);
		yield return _www;

		//-- Process our Response
		object _response = drUtil.ProcessRequest(_www, "drDataStore.ClearMyData", typeof(int));
		if (_response != null)
		{
			if (System.Convert.ToInt32(_response) == 1) {
				// Local data is cleared only after the server returns 1.
				drClient.User.localUser.ClearData();
				drClient.Log ("Cleared your data.");
			} else {
				drClient.Log ("You have no data to load");
			}
		}
	}
}
