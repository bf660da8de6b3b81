/*
 * Builds a fixed array of preCreateCount copies of the prefab at stackPosition up front, hands out
 * the first one whose isUsing is false, and, when isTimeCheckDead is set, calls CheckTimeDead each
 * frame on those in use.
 */
using UnityEngine;


public class ObjectPooling : MonoBehaviour 
{
	public SelfDisable ObjectPrefab;  
	private SelfDisable[] objectPooling;  
	public bool isTimeCheckDead;
    public int preCreateCount = 12;
    public Vector3 stackPosition = new Vector3(-9999,-9999,-9999);

	/// <summary>
	/// Init runs here only when a prefab is assigned; otherwise call it before CleanAll,
	/// GetNextAvailiableInstance or a checking Update, since they index the array.
	/// </summary>
	void Awake(){
		if (ObjectPrefab != null) {
			Init();
		}
	}

	public  void Init() {  
		objectPooling = new SelfDisable[preCreateCount];  
		for (int i = 0; i < preCreateCount; i++)  {  
			var gameObject = (SelfDisable)Instantiate(ObjectPrefab, stackPosition, Quaternion.identity);
			gameObject.name = ObjectPrefab.name;
			SelfDisable thisSelfDestroy = gameObject as SelfDisable;
            thisSelfDestroy.ResetPosition(stackPosition);
            thisSelfDestroy.SetDead();
			objectPooling[i] = thisSelfDestroy;
		}   
    }
	
	public void CleanAll() {
		for(int i = 0; i < preCreateCount; i++) {
			if(objectPooling[i]!= null){
				objectPooling[i].SetDead();
			}
		}
	}

	public void Update(){
		if (isTimeCheckDead) {
			for (int i = 0; i < preCreateCount; i++) {
				if(objectPooling[i] != null && objectPooling[i].isUsing){
					objectPooling[i].CheckTimeDead();
				}
			}	
		}
	}

	public SelfDisable GetNextAvailiableInstance() {
		for (int i = 0; i < preCreateCount; i++) {
			if(objectPooling[i] != null && !objectPooling[i].isUsing ){
				objectPooling[i].SetActive();
				return objectPooling[i];
			}
		}
		// The pool never grows, so once every instance is in use, callers get null and must handle
		// it.
		return null;
	}
}
