/*
 * Static helpers for scene and menu state, GameObject creation and transform resetting, hierarchy
 * search and layering, and NGUI sprite, button and animation control. Both creation helpers set
 * the parent first and then reset the transform, so a new object sits at its parent's origin with
 * unit scale. Button wiring fills in a ButtonClickListener component that is already on the
 * object, giving it a listener and an id. Every SetActive and InitButtonClickListener overload
 * does nothing when its argument is null.
 */
using System;
using Doodle;
using UnityEngine;

public class GameHelper
{

	#region scene

	public static string SCENE_LOADING = "Scene0Loading";
	public static string SCENE_GARAGE = "Scene0MainMenu";
	/// <summary>
	/// Mutable: it starts as the main-menu scene name and can be reassigned at runtime.
	/// </summary>
	public static string SCENE_NEXT = SCENE_GARAGE;

	public const int STATE_MainMenu = 0;
	public const int STATE_ModeCareer = 1;
	public const int STATE_CarShop = 2;
	public const int STATE_CarUpgrade = 3;
	/// <summary>
	/// Mutable current menu state, starting at STATE_MainMenu; the STATE_ constants above are its
	/// values.
	/// </summary>
	public static int STATE_MENU = STATE_MainMenu;

	#endregion


				public static GameObject CreateGameObject(UnityEngine.Object prefab, Transform parent, string name)
				{
								if (prefab == null)
								{
												// When no prefab is given, this logs an error and
												// returns null instead of throwing.
												Debug.LogError("create game object prefab is null");
												return null;
								}
								GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
								(go as GameObject).name = name;
								if (parent != null)
								{
												go.transform.parent = parent;
								}
								// The reset runs after parenting, so the local values are relative
								// to the new parent.
								ResetGameObject(go);
								return go;
				}

				public static GameObject CreateEmptyGameObject(Transform parent, string name)
				{
								GameObject go = new GameObject();
								(go as GameObject).name = name;
								if (parent != null)
								{
												go.transform.parent = parent;
								}
								ResetGameObject(go);
								return go;
				}

				public static T FindDeepChild<T>(GameObject _target, string _childName) where T : UnityEngine.Component
				{
								Transform result = null;
								// Passing true includes inactive objects. The search also covers
								// _target itself, and the first name match in hierarchy order
								// wins.
								foreach (Transform t in _target.GetComponentsInChildren<Transform>(true))
								{
												if (t.name == _childName)
												{
																result = t;
																break;
												}
								}
								// Returns null when no object has the name or when the match has
								// no T component.
								if (result != null)
												return result.gameObject.GetComponent<T>();
								return null;
				}

				public static void ResetGameObject(GameObject gameObject)
				{
								// World position and rotation are set first and then overwritten
								// by the local zero values, so the object ends at its parent's
								// origin with no rotation and unit scale.
								gameObject.transform.position = Vector3.zero;
								gameObject.transform.rotation = Quaternion.identity;
								gameObject.transform.localPosition = Vector3.zero;
								gameObject.transform.localEulerAngles = Vector3.zero;
								gameObject.transform.localScale = Vector3.one;
				}

				public static Transform[] GetChildren(Transform root)
				{
								// Collects direct children only; grandchildren are not included.
								Transform[] result = new Transform[root.childCount];
								for (int i = 0; i < root.childCount; i++)
												result[i] = root.GetChild(i);
								return result;
				}

				public static void AddChildToTarget(Transform target, Transform child)
				{
								child.parent = target;
								child.localScale = Vector3.one;
								child.localPosition = Vector3.zero;
								child.localEulerAngles = Vector3.zero;
								// The whole moved subtree takes on the target's layer.
								ChangeChildLayer(child, target.gameObject.layer);
				}

				public static void ChangeChildLayer(Transform t, int layer)
				{
								t.gameObject.layer = layer;
								// Recurses depth-first, so every descendant gets the layer, not
								// only the direct children.
								for (int i = 0; i < t.childCount; ++i)
								{
												Transform ct = t.GetChild(i);
												ct.gameObject.layer = layer;
												ChangeChildLayer(ct, layer);
								}
				}

				public static void ChangeSpriteName(GameObject go, string spriteName, bool changeSize)
				{
								UISprite us = go.GetComponent<UISprite>();
								if (us == null)
								{
												return;
								}
								us.spriteName = spriteName;
								if (changeSize)
								{
												// Resizes the sprite to its native pixel size.
												us.MakePixelPerfect();
								}
				}

				public static void ChangeButtonSpriteName(GameObject go, string spriteName)
				{
								ChangeSpriteName(go, spriteName, false);

								UIButton ub = go.GetComponent<UIButton>();
								if (ub == null)
								{
												return;
								}
								// Because every state uses the same sprite, the button never swaps
								// images on press, hover or disable.
								ub.normalSprite = spriteName;
								ub.disabledSprite = spriteName;
								ub.pressedSprite = spriteName;
								ub.hoverSprite = spriteName;
				}

				public static void PlayUICenterInOutAnimation(Animation animation, bool isIn, bool isBack)
				{
								if (animation == null)
								{
												return;
								}
								string aniName = string.Empty;
								// Clip choice: coming in with isBack plays UICenterIn and without
								// it UICenterIn2; going out with isBack plays UICenterOut2 and
								// without it UICenterOut.
								if (isIn)
								{
												aniName = (isBack ? "UICenterIn" : "UICenterIn2");
								}
								else
								{
												aniName = (isBack ? "UICenterOut2" : "UICenterOut");
								}
								animation.Play(aniName);
								// A speed of 1 / timeScale cancels game-time scaling. For example,
								// timeScale 0.5 gives speed 2, so the UI animation keeps its
								// real-time pace.
								animation[aniName].speed = 1 / Time.timeScale;
				}

				public static void PlayUIBottomInOutAnimation(Animation animation, bool isIn)
				{
								if (animation == null)
								{
												return;
								}
								string aniName = (isIn ? "UIBottomIn" : "UIBottomOut");
								animation.Play(aniName);
								animation[aniName].speed = 1 / Time.timeScale;
				}

				public static void InitButtonClickListener(MonoBehaviour xx, int buttonId, OnButtonClickListener listener)
				{
								if (xx == null)
								{
												return;
								}
								// Passes the component's GameObject on to the GameObject overload.
								InitButtonClickListener(xx.gameObject, buttonId, listener);
				}

				public static void InitButtonClickListener(Transform trans, int buttonId, OnButtonClickListener listener)
				{
								if (trans == null)
								{
												return;
								}
								InitButtonClickListener(trans.gameObject, buttonId, listener);
				}

				public static void InitButtonClickListener(GameObject go, int buttonId, OnButtonClickListener listener)
				{
								if (go == null)
								{
												return;
								}
								// This only configures a ButtonClickListener that is already on
								// the object. None is added, so without one the button stays
								// unwired and no error is raised.
								ButtonClickListener bcl = go.GetComponent<ButtonClickListener>();
								if (bcl == null)
								{
												return;
								}
								bcl.buttonClickListener = listener;
								// The id lets a single listener, such as a dialog with several
								// buttons, tell which button was clicked.
								bcl.buttonId = buttonId;
				}

				public static void SetActive(GameObject gameObject, bool active)
				{
								if (gameObject == null)
								{
												return;
								}
								// SetActiveRecursively changes this object and all of its
								// descendants.
								gameObject.SetActiveRecursively(active);
				}

				public static void SetActive(Transform transform, bool active)
				{
								if (transform == null)
								{
												return;
								}
								transform.gameObject.SetActiveRecursively(active);
				}

				public static void SetActive(MonoBehaviour script, bool active)
				{
								if (script == null)
								{
												return;
								}
								if (script.gameObject == null)
								{
												return;
								}
								script.gameObject.SetActiveRecursively(active);
				}

				public static void SetActive(GameObject[] gameObjects, bool active)
				{
								if (gameObjects == null)
								{
												return;
								}
								for (int i = 0; i < gameObjects.Length; i++)
								{
												SetActive(gameObjects[i], active);
								}
				}

				public static void SetActive(Transform[] gameObjects, bool active)
				{
								if (gameObjects == null)
								{
												return;
								}
								for (int i = 0; i < gameObjects.Length; i++)
								{
												SetActive(gameObjects[i].gameObject, active);
								}
				}

				public static void EnableUIButton(GameObject go, bool enabled)
				{
								if (go == null)
								{
												return;
								}
								UIButton ub = go.GetComponent<UIButton>();
								if (ub == null)
								{
												return;
								}
								if (!enabled)
								{
												// The collider is switched together with the visual
												// state, so a disabled button also stops receiving
												// clicks.
												ub.state = UIButtonColor.State.Disabled;
												ub.GetComponent<BoxCollider>().enabled = false;
								}
								else
								{
												ub.state = UIButtonColor.State.Normal;
												ub.GetComponent<BoxCollider>().enabled = true;
								}
				}

				public static void ApplyPrefab(GameObject go)
				{
								SavePrefab(go);
				}

				public static void PrefabApply(GameObject go)
				{
								SavePrefab(go);
				}

				public static void SavePrefab(GameObject go)
				{
				}
}
