/*
 * Spins the object about its own Y axis at 6 degrees per second.
 */
using System;
using UnityEngine;

[Serializable]
public class rotate_saucer : MonoBehaviour
{
	public void Update() =>
	transform.Rotate(new Vector3(0, 6, 0) * Time.deltaTime, Space.Self);

	public void Main()
	{
	}
}
