using UnityEngine;

public delegate void CallbackRegistryDelegate(int index, GameObject game_object);

public interface ICallbackRegistry
{
	bool call(string name, int index, GameObject game_object);
}
