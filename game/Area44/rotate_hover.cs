/*
 * Spins the object about its own Y axis at 10 degrees per second.
 */
using System;
using UnityEngine;

[Serializable]
public class rotate_hover : MonoBehaviour
{
	public void Update() =>
	transform.Rotate(new Vector3(0, 10, 0) * Time.deltaTime, Space.Self);

	public void Main()
	{
	}
}
