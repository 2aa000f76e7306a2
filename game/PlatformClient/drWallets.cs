/*
 * Wallet calls to a web service run here as Unity coroutines. Each call first waits for a fresh
 * token. It then signs the request with SHA-1 over the secret key, version id, token and request
 * values joined in a fixed order, POSTs a form, and waits for the reply. The reply goes through
 * drUtil.ProcessRequest, and the call then updates a cached list of wallets. Only FetchBalance
 * adds wallets to that list, so debits, credits and transfers change the cached balance only after
 * a fetch for that wallet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal interface IdrData {
    int id { get; }
}
public class drWallets : MonoBehaviour {
	/// <summary>
	/// Cached wallets, looked up by id. Duplicates are avoided because FetchBalance adds a wallet
	/// only after GetWallet finds none.
	/// </summary>
	List<drWallet> wallets=new List<drWallet>();

    public IEnumerator FetchBalance(int walletId) {
        // The token must exist before GetToken is read, so this waits for generation to finish.
        yield return StartCoroutine(drClient.Token.Generate());

        var token=drClient.Token.GetToken();
        // The server must see the values in this exact order, so changing the order or leaving one
        // out breaks the signature.
        var sig=drUtil.drSha1.Sha1(
            drClient.secretKey+
            drClient.versionId+
            token+
            walletId
        );

        var form = new WWWForm();
        form.AddField("_versionId", drClient.versionId);
        form.AddField("_sig", sig);
        form.AddField("_token", token);

        form.AddField("walletId", walletId);

        var url = drUtil.BuildUrl("wallet/balance/", "");
        var w = new WWW(url, form);

        yield return w;

		var balance=drUtil.ProcessRequest(w, "drWallet.GetBalance",typeof(int));
		if(balance!=null) {

			drClient.Log("Balance for Wallet "+walletId.ToString()+" is "+balance.ToString()+".");
			// A wallet seen for the first time is cached with the fetched balance. The loop below
			// then sets the balance on every cached entry with this id.
			if(GetWallet(walletId)==null) wallets.Add(new drWallet(walletId,(int)balance));

			foreach(drWallet wallet in wallets) {
				if(wallet.id==walletId) {
					wallet.balance=(int)balance;
				}
			}
		}


	}


    public IEnumerator Debit(int walletId, int amount) {
        yield return StartCoroutine(drClient.Token.Generate());

        var token=drClient.Token.GetToken();
        var sig=drUtil.drSha1.Sha1(
            drClient.secretKey+
            drClient.versionId+
            token+
            amount+
            walletId
        );

        var form = new WWWForm();
        form.AddField("_versionId", drClient.versionId);
        form.AddField("_sig", sig);
        form.AddField("_token", token);

        form.AddField("amount", amount);
        form.AddField("walletId", walletId);

        var url = drUtil.BuildUrl("wallet/debit/", "");
        var w = new WWW(url, form);

        yield return w;

		// The balance comes back as a string and is parsed with int.Parse, which throws if the
		// reply is not numeric.
		var balance=drUtil.ProcessRequest(w, "drWallet.GetBalance",typeof(string));
		if(balance!=null) {
			// It's a string? crazy.
			var b=int.Parse(balance.ToString());
			// The cached balance is lowered by the amount, not set to the parsed reply. For
			// example, a cached 100 with a debit of 30 becomes 70.
			UpdateBalance(walletId,amount*-1);
			drClient.Log("New Balance: "+b+".( Debited "+amount+" to wallet "+walletId+")");
		}
	}

    public IEnumerator Credit(int walletId, int amount) {
        yield return StartCoroutine(drClient.Token.Generate());

        var token=drClient.Token.GetToken();
        var sig=drUtil.drSha1.Sha1(
            drClient.secretKey+
            drClient.versionId+
            token+
            amount+
            walletId
        );

        var form = new WWWForm();
        form.AddField("_versionId", drClient.versionId);
        form.AddField("_sig", sig);
        form.AddField("_token", token);

        form.AddField("amount", amount);
        form.AddField("walletId", walletId);

        var url = drUtil.BuildUrl("wallet/credit/", "");
        var w = new WWW(url, form);

        yield return w;

		var balance=drUtil.ProcessRequest(w, "drWallet.Credit",typeof(string));
		if(balance!=null) {
			balance=Convert.ToInt32(balance);
			// The cached balance rises by the amount, and nothing changes if the wallet was never
			// fetched.
			UpdateBalance(walletId,amount);
			drClient.Log("New Balance: "+balance+".( Credited "+amount+" to wallet "+walletId+")");
		}
	}



    public IEnumerator Transfer(int walletId, int amount, int toUserId) {
        yield return StartCoroutine(drClient.Token.Generate());

        var token=drClient.Token.GetToken();
        // toUserId is signed between amount and walletId, matching the order of the form fields.
        var sig=drUtil.drSha1.Sha1(
            drClient.secretKey+
            drClient.versionId+
            token+
            amount+
            toUserId+
            walletId
        );

        var form = new WWWForm();
        form.AddField("_versionId", drClient.versionId);
        form.AddField("_sig", sig);
        form.AddField("_token", token);

        form.AddField("amount", amount);
		form.AddField("toUserId",toUserId);
        form.AddField("walletId", walletId);

        var url = drUtil.BuildUrl("wallet/transfer/", "");
        var w = new WWW(url, form);

        yield return w;

		var balance=drUtil.ProcessRequest(w, "drWallet.GetBalance",typeof(string));
		if(balance!=null) {
			balance=Convert.ToInt32(balance);
			// Only the sending wallet is changed locally, lowered by the amount.
			UpdateBalance(walletId,(amount*-1));
			drClient.Log("New Balance: "+balance+".( Credited "+amount+" to wallet "+walletId+")");
		}
	}

	/// <summary>
	/// Searches the list in order and returns the first wallet with this id, or null if there is
	/// none.
	/// </summary>
	public drWallet GetWallet(int walletId) {

		foreach(drWallet w in wallets) {
			if(w.id==walletId) {
				return w;
			}
		}
		return null;
	}


	/// <summary>
	/// Adds the modifier to the cached balance and does nothing for wallets that are not cached.
	/// </summary>
	void UpdateBalance(int walletId, int modifier) {
		drWallet w=GetWallet(walletId);
		if(w==null) {
			return;
		}
		w.balance+=modifier;

	}


}
