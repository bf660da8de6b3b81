/*
 * Scene-bound singleton base: the first instance to Awake becomes Instance and runs InitOnAwake.
 * Later instances destroy themselves.
 */
using UnityEngine;

//使用方式一：Singleton<XXX>.Instance
public abstract class Singleton<T> : MonoBehaviour where T: Singleton<T> {

	protected static Singleton<T> _instance;
	public static T Instance {
		get {
			// ReferenceEquals skips Unity's overloaded null check, so only a never-set or cleared
			// field yields null.
			if (ReferenceEquals (_instance, null)) {
				return null;
			}
			
			return (T)_instance;
		}
	}

	protected abstract void InitOnAwake();

	protected virtual void Awake(){
		if (_instance == null) {
			_instance = this;
			InitOnAwake();
		} else if (_instance != this) {
			Debug.LogWarning(_instance.name + "already created, destroy this new one!");
			Destroy (gameObject);
			return;
		}
	}

	public void OnApplicationQuit() {
		Destroy (gameObject);
		_instance = null;
	}
}
