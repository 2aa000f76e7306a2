/*
 * Locks the mouse cursor when the component awakes and sets the lock again whenever its object is
 * clicked.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class a : MonoBehaviour
{
    public virtual void Awake()
    {
        Screen.lockCursor = true;
    }

    public virtual void OnMouseDown()
    {
        Screen.lockCursor = true;
    }

    public virtual void Main()
    {
    }
}
