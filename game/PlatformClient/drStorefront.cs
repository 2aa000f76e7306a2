using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/** 
 * drStorefront
 * @description Security layer between the server and the RMT. Contains functions to handle all requests to the server regarding Storefronts.
 * */
public class drStorefront : MonoBehaviour
{
/** ---------------------------------------------------------------------------
 * Public Variables
 * ---------------------------------------------------------------------------- */
	public static bool successfulTransaction = false;
	
/** ---------------------------------------------------------------------------
 * Private Variables
 * ---------------------------------------------------------------------------- */
	private List<drStore> stores = new List<drStore>();
	

/** ---------------------------------------------------------------------------
 * Public Functions
 * ---------------------------------------------------------------------------- */

/** ---------------------------------------------------------------------------
 * Buy
 * @description Sends a request to the server to buy an item.
 * @parameters : Store ID of store, Item ID of item to buy, Wallet ID of wallet to pull funds from,
 * Locker ID to send item to, quantity of items to buy.
 * --------------------------------------------------------------------------*/
	public IEnumerator Buy(int storeId, int itemId, int walletId, int lockerId, int quantity)
	{
		// Needed when posting via the server without submitting a form.
		yield return StartCoroutine (drClient.Token.Generate());
		
		// Get token.
		string _token = drClient.Token.GetToken();
		
		// This should be set to false before any transaction that might timeout.
		drStorefront.successfulTransaction = false;
		
		// Create a signature and pass it on a server side check.
		string _chain = drClient.secretKey + drClient.versionId + _token + itemId + lockerId + quantity + storeId + walletId;
		// Values follow field-name order (itemId, lockerId, quantity, storeId, walletId), the same
		// convention as drLockers.
		string _sig = drUtil.drSha1.Sha1(_chain);
		
		// Create a form object for sending the request data to the server
		WWWForm form = new WWWForm();
		form.AddField( "_versionId", drClient.versionId );
		form.AddField( "_sig", _sig );
		form.AddField( "_token", _token );
		form.AddField( "itemId", itemId );
		form.AddField( "lockerId", lockerId );
		form.AddField( "quantity", quantity );
		form.AddField( "storeId", storeId );
		form.AddField( "walletId", walletId );
		
		
		// Build the request URL and send the request
		string buyURL = drUtil.BuildUrl( "storefront/buy/", "" );
		WWW buyRequest = new WWW( buyURL, form );
		// Wait until the download is done
		yield return buyRequest;
		
		// When request is complete and no error has occur, process the request.
		object result = drUtil.ProcessRequest(buyRequest, "drLocker.Transfer", typeof(int));
		if(result != null)
		{
			// Only an exact 1 counts as a purchase. Any other value or a null result leaves
			// successfulTransaction false from the reset above.
			if(Convert.ToInt32(result) == 1)
			{
				drClient.Log("Item successfully bought.");
				// Static, so one flag is shared by all drStorefront instances and overwritten by
				// every Buy call.
				drStorefront.successfulTransaction = true;
			}
			else
				drClient.Log("Failed to buy item.");
		}
	}

/** ----------------------------------------------------------------------------
 * FetchStore
 * @description Populates a store with the contents.
 * @parameters : Store ID of store.
 * --------------------------------------------------------------------------*/
	public IEnumerator FetchStore(int storeId)
	{
		// Needed when posting via the server without submitting a form.
		yield return StartCoroutine (drClient.Token.Generate());
		
		// Get token.
		string _token = drClient.Token.GetToken();
		
		// Create a signature and pass it on a server side check.
		string _chain = drClient.secretKey + drClient.versionId + _token + storeId;
		string _sig = drUtil.drSha1.Sha1(_chain);
		
		// Create a form object for sending the request data to the server
		WWWForm form = new WWWForm();
		form.AddField( "_versionId", drClient.versionId );
		form.AddField( "_sig", _sig );
		form.AddField( "_token", _token );
		form.AddField( "storeId", storeId );
		
		// Build the request URL and send the request
		string listURL = drUtil.BuildUrl( "storefront/list/", "" );
		WWW listRequest = new WWW( listURL, form );
		// Wait until the download is done
		yield return listRequest;
		
		// When request is complete and no error has occur, process the request.
		ArrayList result = drUtil.ProcessRequest(listRequest, "drStorefront.List", typeof(ArrayList)) as ArrayList;
		if(result != null)
		{
			// Create the store from the result and append it to the list of stores.
			drStore store = new drStore(storeId, result);
			// Each successful fetch adds a new drStore, even for a storeId already in the list.
			stores.Add(store);
			drClient.Log("Fetched contents of store " + storeId);
		}
	}
	
	/** ------------------------------------------------------------------------
 * GetStore
 * @description Returns all items in specified store.
 * @parameter : Store ID of store to return.
 * --------------------------------------------------------------------------*/
	public drStore GetStore( int storeId )
	{
		// Returns the first match in fetch order, or null if no fetch for this id has succeeded.
		foreach(drStore store in stores)
		{
			if(store.id == storeId)
				return store;
		}
		return null;
	}
	
	public void ShowRMT()
	{
		// Shows or hides the RMT through the hosting page's JavaScript; nothing is awaited or
		// returned.
		Application.ExternalCall("jsAPI_ShowRMT");
	}
	
	public void HideRMT()
	{
		Application.ExternalCall("jsAPI_HideRMT");
	}
	
}
