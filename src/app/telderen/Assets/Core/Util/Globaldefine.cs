/*
 * Classifies the device once into a phoneLevel from screen size, model, memory and API level. It
 * then sets shader LOD, quality settings and a QualityGrade that GetEffectEnable checks per
 * effect. Every getter calls init(false), so the first query does the work, and init(true)
 * recomputes.
 */
using UnityEngine;
using Doodle;

public class GlobalDefine {
	//特效：贴地摩擦烟雾
	public const int EFFECT_SkidSmoke= 1;
	//特效：贴地阴影
	public const int EFFECT_CarShadow= 2;
	//特效：车尾灯光贴图
	public const int EFFECT_CarTailRender= 3;
	//特效：场景小物体
	public const int EFFECT_SceneSmallObjs = 4;
	//特效：场景中物体 比如路灯，树木等
	public const int EFFECT_SceneMediumObjs = 5;
	/// <summary>
	/// Screen size over an 800x480 reference; e.g. 1280x720 gives (1.6, 1.5).
	/// </summary>
	private static Vector2 screenScale; //相对星miData的宽高比
	// 静音及特效等相关控制参数：
	private static int phoneLevel = 5;
    public static int QualityGrade = 4;//对应手机等级

	private static bool goodPhone = false;
	private static bool isgalaxyY = false;

	private static bool isInit = false;

	/// <summary>
	/// Left at 0; with TWO=1 and THREE=2, these are the only grades init assigns.
	/// </summary>
	public static int QualityGrade_ONE;
	public static int QualityGrade_TWO = 1;
	public static int QualityGrade_THREE = 2;
    public static int QualityGrade_FOUR = 3;


	public static bool IsGoodPhone(){
		init(false);
		return goodPhone;
	}
	
	public static bool IsGalaxyY(){
		init(false);
		return isgalaxyY;
	}

	public static Vector2 GetScreenScale(){
		init(false);
		return screenScale;
	}
	
	public static void init(bool force){
		if (isInit && !force)
			return;
		
		Debug.Log("screen size width=" + Screen.width + "  height=" + Screen.height + " ori=" + Screen.orientation);
		Debug.LogWarning("if landscape, make sure you changed code in DConsts.cs");
		
		isInit = true;
		// 计算缩放比例
		screenScale.x = Screen.width / 800.0f;
		screenScale.y = Screen.height / 480.0f;
		
		phoneLevel = 5;
		// Below 321x241 in landscape or 241x321 in portrait counts as the small-screen case, at
		// level 1.
		if ((!DConsts.isPortrait && Screen.width < 321 && Screen.height < 241)
				|| (DConsts.isPortrait && Screen.width < 241 && Screen.height < 321)) {
			isgalaxyY = true;
			phoneLevel = 1;
		} else {
			isgalaxyY = false;
		}
		
		string model = Platform.GetPhoneModel();
		if (isgalaxyY
				|| (model != null && (model.Equals("SCH-I535")
						|| model.Equals("MT25i")
						|| model.Equals("U8800+")
						|| model.Equals("GT-P3110")))) {
			goodPhone = false;
			phoneLevel = Mathf.Min(2, phoneLevel);
		} else {
			goodPhone = true;
			long memory = Platform.GetPhoneMemory();
			Debug.Log("globaldefine memory: " + memory);
			// Memory is compared in whatever unit Platform.GetPhoneMemory returns; level 5 needs
			// both more than 300 and a width of at least 1080.
			if (memory < 150) {
				phoneLevel = 2;
			} else if (memory > 300 && Screen.width >= 1080) {
				phoneLevel = 5;
			} else {
				phoneLevel = 3;
			}
		}
		
		int api_level = Platform.GetAPILevel();
		Debug.Log("globaldefine api_level: " + api_level);
		// The API adjustment runs last and overrides the earlier path: a listed model capped at 2
		// ends at 4 on API 23.
		if (api_level <= 9) {
			phoneLevel = Mathf.Min(phoneLevel, 2);
		} else if (api_level >= 23){
			phoneLevel = Mathf.Max(phoneLevel, 4);
		}
		
		Debug.Log("globaldefine goodPhone:" + goodPhone
				+ " isgalaxyY: " + isgalaxyY
				+ "  model:" + model
				+ " phoneLevel:" + phoneLevel);
		// Levels 1-2 map to grade ONE, 3 to TWO, and 4-5 to THREE; e.g. memory 200 on API 21 gives
		// level 3 and grade TWO.
		if (phoneLevel <= 2) {
			Shader.globalMaximumLOD = 201;		
			QualitySettings.antiAliasing = 0;
			QualitySettings.pixelLightCount = 0;
			QualityGrade = QualityGrade_ONE;
		} else if (phoneLevel == 3) {
			Shader.globalMaximumLOD = 301;
			QualityGrade = QualityGrade_TWO;
		} else {
			Shader.globalMaximumLOD = 301;
			QualityGrade = QualityGrade_THREE;
		}
	}

	public static int GetQualityGrade(){
		init(false);
		return QualityGrade;
	}

	public static bool GetEffectEnable(int type){
		init(false);
		bool result = false;
		switch(type){
			case EFFECT_CarShadow:
				// Every grade init assigns is at least ONE, so the car shadow is on after init.
				result = (QualityGrade >= QualityGrade_ONE);
				break;
			case EFFECT_CarTailRender:
				result = (QualityGrade >= QualityGrade_TWO);
				break;
			case EFFECT_SceneSmallObjs:
				result = (QualityGrade >= QualityGrade_THREE);
				break;
			case EFFECT_SceneMediumObjs:
				result = (QualityGrade >= QualityGrade_TWO);
				break;
			case EFFECT_SkidSmoke:
				result = (QualityGrade >= QualityGrade_TWO);
				break;
		}
		return result;
	}
}
