/*
 * Holds a wallet id and a publicly settable balance, with equality decided by id alone.
 */
using UnityEngine;

public class drWallet : IdrData
{
	private int _id;
	public int id { get { return _id; } private set { _id = value; } }
	
	private int _balance;
	public int balance { get { return _balance; } set { _balance = value; } }

	public drWallet(int id, int balance)
	{
		this.id = id;
		this.balance = balance;
	}
	
	public bool Equals(drWallet wallet)
	{
		if(wallet == null) return false;
		return wallet.id == this.id;
	}
}
