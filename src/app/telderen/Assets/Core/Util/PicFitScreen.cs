/*
 * Rescales this GUITexture's pixel inset by the 800x480-based screen scale; e.g. (10,20,100,50) on
 * 1600x960 becomes (20,40,200,100).
 */
using UnityEngine;

public class PicFitScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Vector2 v = GlobalDefine.GetScreenScale();
		float x = base.guiTexture.pixelInset.x * v.x; 
		float y = base.guiTexture.pixelInset.y * v.y; 
		float width = base.guiTexture.pixelInset.width * v.x; 
		float height = base.guiTexture.pixelInset.height * v.y; 
		base.guiTexture.pixelInset = new Rect(x, y, width, height);
	}
}
