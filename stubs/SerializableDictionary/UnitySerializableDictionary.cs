// Stand-in for the UnitySerializableDictionary helper (a Unity-serializable Dictionary add-on, not available here): a plain Dictionary that the inspector could fill.
using System;
using System.Collections.Generic;

[Serializable]
public class UnitySerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
