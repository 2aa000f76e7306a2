/*
 * Holds two integer inspector values, X and Y; its Update does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class position_variable : MonoBehaviour
{
	public int X;
	public int Y;

	public void  Update()
	{
	}

	public void Main()
	{
	}
}
