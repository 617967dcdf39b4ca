/*
 * Removes its game object from the scene when clicked.
 */
using System;
using UnityEngine;

public class Test : MonoBehaviour
{
    public Test()
    { }

    /// <summary>
    /// Unity calls this only when the object has a collider.
    /// </summary>
    void OnMouseDown()
    {
        UnityEngine.Object.Destroy(gameObject);
    }
}
