using UnityEngine;
using System.Collections.Generic;

public partial class drConsole
{
	public drConsole()
	{
		log = new List<string>();
	}

	/// <summary>
	/// Keeps the message for the console window and prints it.
	/// </summary>
	public void Log(object message)
	{
		log.Add("" + message);
		Debug.Log(message);
	}
}
