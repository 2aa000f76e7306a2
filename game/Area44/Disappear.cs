/*
 * Hides the attached object's renderer as soon as the component awakes, leaving the object active.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Disappear : MonoBehaviour
{
    public virtual void Awake()
    {
        renderer.enabled = false;
    }

    public virtual void Main()
    {
    }
}
