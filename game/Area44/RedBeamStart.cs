/*
 * Stores Time.time, boxed as object, in a static field when this component awakes.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class RedBeamStart : MonoBehaviour
{
    public static object startTime;

    public virtual void Awake()
    {
        startTime = Time.time;
    }

    public virtual void Main()
    {
    }
}
