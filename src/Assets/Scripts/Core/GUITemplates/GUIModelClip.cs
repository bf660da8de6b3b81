/*
 * Instantiates a prefab as a child on activeLayer and gives its MeshRenderer a new copy of its
 * material with the clip shader set, returning the model; the original material object keeps its
 * shader.
 */
using UnityEngine;

public class GUIModelClip : MonoBehaviour
{
	
	private GameObject model;
	private Material currentMat;
	
	[SerializeField]
	private int activeLayer = 20;
	
	public GameObject Initialize (GameObject prefab, Shader clipShader)
	{
		this.model = Instantiate (prefab) as GameObject;
		this.model.layer = this.activeLayer;
		this.model.transform.SetParent (this.transform);
		
		this.model.transform.reset_locals ();
		
		Material org = this.model.GetComponent<MeshRenderer> ().material;
		Material mat = new Material (org);
		mat.shader = clipShader;
		this.model.GetComponent<MeshRenderer> ().material = mat;
		this.currentMat = mat;
		
		return this.model;
	}
}
