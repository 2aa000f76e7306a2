/*
 * Coroutine Generate signs a query with a SHA-1 hash of the secret key, version id and expiry,
 * requests a transaction token and stores it. GetToken then hands that token out, so it must run
 * after Generate finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class drToken : MonoBehaviour
{
	private string token;
	
	public IEnumerator Generate() {
		//------ Compile the url and other base data needed for the request ------//
		//
		string urlWithoutSig = drClient.secretKey + drClient.versionId + drClient.expiry;
		string sig = drUtil.drSha1.Sha1(urlWithoutSig);
		
		//
		string url = "";
		url += "?_versionId=" + drClient.versionId;
		url += "&_sig=" + sig;
		url += "&expiry=" + drClient.expiry;
		
		//
		string apiRoute = drUtil.BuildUrl("transaction-token/generate/", url);
		
		//
		WWW request = new WWW(apiRoute);
		yield return request;

		//------ Process response ------//

		Hashtable result = drUtil.ProcessRequest(request, "drToken.Generate", typeof(Hashtable)) as Hashtable;
		// When ProcessRequest gives null, the token field keeps whatever value it had before.
		if (result != null) {
			token = result["token"].ToString();
			drClient.Log("New Token: " + result["token"].ToString() + ". Expires in " + result["expires"].ToString() + " seconds.");
		}
	}
	
	public string GetToken() {
		string token = this.token;
		// Clearing the field makes each token single-use: a second call returns null until
		// Generate stores a new one.
		this.token = null;
		return token;
	}
}
