/*
 * Spins the object about its own Y axis at 20 degrees per second.
 */
using System;
using UnityEngine;

[Serializable]
public class rotate_start : MonoBehaviour
{
	public void Update() =>
	transform.Rotate(new Vector3(0, 20, 0) * Time.deltaTime, Space.Self);

	public void Main()
	{
	}
}
