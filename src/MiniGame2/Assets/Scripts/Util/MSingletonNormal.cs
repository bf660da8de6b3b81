/*
 * Lazily creates one instance of any class, even with a non-public parameterless constructor;
 * Destroy clears it so the next Instance read builds a new one.
 */
using System;
using UnityEngine;

public class MSingletonNormal<T> where T : class
{
    private static T _instance;

    public static void Create()
    {
        _instance = (T)Activator.CreateInstance(typeof(T), true);
    }

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                Create();
            }
            return _instance;
        }
    }

    public static void Destroy()
    {
        _instance = null;
    }
}
