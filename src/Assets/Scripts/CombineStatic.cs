/*
 * On Awake, combines the meshes under this GameObject into static batches for rendering.
 */
using UnityEngine;
public class CombineStatic : MonoBehaviour
{
	void Awake()
	{
		StaticBatchingUtility.Combine(gameObject);
	}
}
