/*
 * Stores the game time at which this component awakes in a static field, boxed as object.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class BlueBeamStart : MonoBehaviour
{
    public static object startTime_blue;

    public virtual void Awake()
    {
        startTime_blue = Time.time;
    }

    public virtual void Main()
    {
    }
}
