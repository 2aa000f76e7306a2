using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/** 
 * drLockers
 * @description Security layer between the server and the RMT. Contains functions to handle all requests to the server regarding Lockers.
 * */
public class drLockers : MonoBehaviour
{
/** ---------------------------------------------------------------------------
 * Private Variables
 * ---------------------------------------------------------------------------- */
	private List<drLocker> lockers = new List<drLocker>();
	
/** ---------------------------------------------------------------------------
 * Public Functions
 * ---------------------------------------------------------------------------- */
	
/** ----------------------------------------------------------------------------
 * AddItem
 * @description Sends a request to the server to add an item to a specified Locker.
 * @param : Item ID of item to be added.
 * @param : Locker ID to add item to.
 * @param : Quantity of item to add.
 * -------------------------------------------------------------------------- */
	public IEnumerator AddItem(int itemId, int lockerId, int quantity)
	{
		// Needed when posting via the server without submitting a form.
		yield return StartCoroutine (drClient.Token.Generate());
		
		// Get token.
		string _token = drClient.Token.GetToken();
		
		// Create a signature and pass it on a server side check.
		string _chain = drClient.secretKey + drClient.versionId + _token + itemId + lockerId + quantity;
		// The values after the token follow the alphabetical order of their field names, not the
		// order the fields are added below, and are joined with no separators. For example, itemId
		// 5, lockerId 12 and quantity 3 give the tail "5123". Reordering them changes the hash
		// sent for the server-side check.
		string _sig = drUtil.drSha1.Sha1(_chain);
		
		// Create a form object for sending the request data to the server
		WWWForm form = new WWWForm();
		// Every value in the chain except the secret key is also posted as its own field.
		form.AddField( "_versionId", drClient.versionId );
		form.AddField( "_sig", _sig );
		form.AddField( "_token", _token );
		form.AddField( "itemId", itemId );
		form.AddField( "lockerId", lockerId );
		form.AddField( "quantity", quantity );
		
		// Build the request URL and send the request
		string addItemURL = drUtil.BuildUrl( "locker/add/", "" );
		WWW addItemRequest = new WWW( addItemURL, form );
		// Wait until the download is done
		yield return addItemRequest;
		
		// When request is complete and no error has occur, process the request.
		object result = drUtil.ProcessRequest(addItemRequest, "drLocker.AddItem", typeof(string));
		if(result != null)
		{
			// A reply of "0" counts as failure, and any other integer is logged as the result. A
			// reply that is not an integer string makes Convert.ToInt32 throw. Nothing is logged
			// when the result is null.
			if(Convert.ToInt32(result) != 0)
				drClient.Log("Item added: " + Convert.ToInt32(result));
			else
				drClient.Log("Failed to add item.");
		}
	}

/** ----------------------------------------------------------------------------
 * RemoveItem
 * @description Sends a request to the server to remove an item from a specified Locker. 
 * @param : Slot ID of item to be removed.
 * @param : Locker ID to remove item from.
 * @param : Quantity of item to remove.
 * -------------------------------------------------------------------------- */
	public IEnumerator RemoveItem(int slotId, int lockerId, int quantity)
	{
		// Needed when posting via the server without submitting a form.
		yield return StartCoroutine (drClient.Token.Generate());
		
		// Get token.
		string _token = drClient.Token.GetToken();
		
		// Create a signature and pass it on a server side check.
		string _chain = drClient.secretKey + drClient.versionId + _token + lockerId + quantity + slotId;
		// Same ordering rule as AddItem: lockerId, quantity and slotId follow field-name order, so
		// the chain order differs from the form order below.
		string _sig = drUtil.drSha1.Sha1(_chain);
		
		// Create a form object for sending the request data to the server
		WWWForm form = new WWWForm();
		form.AddField( "_versionId", drClient.versionId );
		form.AddField( "_sig", _sig );
		form.AddField( "_token", _token );
		form.AddField( "lockerId", lockerId );
		form.AddField( "slotId", slotId );
		form.AddField( "quantity", quantity );
		
		// Build the request URL and send the request
		string removeItemURL = drUtil.BuildUrl( "locker/remove/", "" );
		WWW removeItemRequest = new WWW( removeItemURL, form );
		// Wait until the download is done
		yield return removeItemRequest;
		
		// When request is complete and no error has occur, process the request.
		object result = drUtil.ProcessRequest(removeItemRequest, "drLocker.RemoveItem", typeof(string));
		if(result != null)
		{
			if(Convert.ToInt32(result) != 0)
				drClient.Log("Item removed from locker.");
			else
				drClient.Log("Failed to remove item.");
		}
	}

/** ----------------------------------------------------------------------------
 * FetchLocker
 * @description Populates a locker with contents from database.
 * -------------------------------------------------------------------------- */
	public IEnumerator FetchLocker(int lockerId)
	{
		// Needed when posting via the server without submitting a form.
		yield return StartCoroutine (drClient.Token.Generate());
		
		// Get token.
		string _token = drClient.Token.GetToken();
		
		// Create a signature and pass it on a server side check.
		string _chain = drClient.secretKey + drClient.versionId + _token + lockerId;
		string _sig = drUtil.drSha1.Sha1(_chain);
		
		// Create a form object for sending the request data to the server
		WWWForm form = new WWWForm();
		form.AddField( "_versionId", drClient.versionId );
		form.AddField( "_sig", _sig );
		form.AddField( "_token", _token );
		form.AddField( "lockerId", lockerId );
		
		// Build the request URL and send the request
		string listURL = drUtil.BuildUrl( "locker/list/", "" );
		WWW listRequest = new WWW( listURL, form );
		// Wait until the download is done
		yield return listRequest;
			
		// When request is complete and no error has occur, process the request.
		ArrayList result = drUtil.ProcessRequest(listRequest, "drLocker.List", typeof(ArrayList)) as ArrayList;
		if(result != null)
		{
			// Replace the items of a listed locker, or create the locker and append it to the list.
			drLocker locker = GetLocker(lockerId);
			// Refetching a known locker keeps the same drLocker object and only replaces its
			// items, so lockers holds at most one entry per id.
			if(locker != null) locker.ReplaceItems(result);
			else lockers.Add(new drLocker(lockerId, result));
			drClient.Log("Fetched contents of locker " + lockerId);
		}
	}
	
	/** ------------------------------------------------------------------------
 * GetLocker
 * @description Returns all items in specified Locker.
 * @parameter : Locker contents to be returned.
 * --------------------------------------------------------------------------*/
	public drLocker GetLocker( int lockerId )
	{
		// Linear scan. It returns null until a FetchLocker call for this id has finished with a
		// non-null result, so callers should wait for that coroutine first.
		foreach(drLocker locker in lockers)
		{
			if(locker.id == lockerId)
				return locker;
		}
		return null;
	}

/** ---------------------------------------------------------------------------
 * TransferItem
 * @description Transfers an item from your locker to another locker.
 * @parameters : Locker ID and Slot ID to transfer out of, Locker ID to transfer
 * to, User ID of player the item is being transfered to, quantity to transfer.
 * --------------------------------------------------------------------------*/
	public IEnumerator TransferItem(int lockerId, int quantity, int slotId, int toLockerId, int? toUserId)
	{
		// Needed when posting via the server without submitting a form.
		yield return StartCoroutine (drClient.Token.Generate());
		
		// Get token.
		string _token = drClient.Token.GetToken();
		
		// Create a signature and pass it on a server side check.
		string _chain = "";
		// toUserId goes into the chain only when it is also posted below, so the chain and the
		// form carry the same optional values. Field-name order places toLockerId before toUserId.
		if(toUserId.HasValue)
			_chain = drClient.secretKey + drClient.versionId + _token + lockerId + quantity + slotId + toLockerId + toUserId;
		else
			_chain = drClient.secretKey + drClient.versionId + _token + lockerId + quantity + slotId + toLockerId;
		string _sig = drUtil.drSha1.Sha1(_chain);
		
		// Create a form object for sending the request data to the server
		WWWForm form = new WWWForm();
		form.AddField( "_versionId", drClient.versionId );
		form.AddField( "_sig", _sig );
		form.AddField( "_token", _token );
		form.AddField( "lockerId", lockerId );
		form.AddField( "quantity", quantity );
		form.AddField( "slotId", slotId );
		form.AddField( "toLockerId", toLockerId );
		// Omitted entirely when toUserId is null, matching the shorter chain above.
		if(toUserId.HasValue)
			form.AddField( "toUserId", toUserId.Value );
		
		// Build the request URL and send the request
		string transferURL = drUtil.BuildUrl( "locker/transfer/", "" );
		WWW transferRequest = new WWW( transferURL, form );
		// Wait until the download is done
		yield return transferRequest;
		
		// When request is complete and no error has occur, process the request.
		object result = drUtil.ProcessRequest(transferRequest, "drLocker.Transfer", typeof(string));
		if(result != null)
		{
			// A non-zero reply is logged as the destination slot, and zero means failure.
			if(Convert.ToInt32(result) != 0)
				drClient.Log("Item transfered to slot: " + Convert.ToInt32(result));
			else
				drClient.Log("Failed to transfer item.");
		}
	}
}
