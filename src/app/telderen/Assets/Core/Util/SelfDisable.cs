/*
 * Pooled object whose isUsing flag and active state are switched together by SetActive and
 * SetDead. CheckTimeDead disables it once more than destoryTime seconds have passed since
 * startTime; e.g. started at 10.0 with 0.3, it dies after 10.3.
 */
using UnityEngine;

public class SelfDisable : MonoBehaviour 
{
	protected float startTime;
		
	public bool isUsing;
	public float destoryTime = 0.3f;

	void Start () 
	{
		startTime = Time.time;
	}

	public virtual void ResetPosition(Vector3 pos){
		transform.position = pos;
	}

	public virtual void Initialize(Vector3 position, float minEmission, float maxEmission)
	{

	}

	public void CheckTimeDead(){
		if (Time.time - startTime > destoryTime) {
			SetDead();
		}
	}

	public virtual void SetDead(){
		isUsing = false;
		GameHelper.SetActive(gameObject, false);
	}

	public virtual void SetActive(){
		isUsing = true;
		GameHelper.SetActive(gameObject, true);
	}
}
