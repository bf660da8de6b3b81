/*
 * Pools popup labels. Initialize must run first: it clones the prefab under the pool transform and
 * uses the clone as the pool's template. CreateNewPopup then takes a free instance, reparents it,
 * starts its fade and positions it, and each popup returns itself through Recycle once its fade
 * ends. The pool field is static, so every manager shares whichever pool was initialized last.
 */
using UnityEngine;

public class PopupNumberManager : MonoBehaviour
{
    [SerializeField]
    private PopupNumber popupNumberPrefab;
    [SerializeField]
    private Transform PopupNumberPool;
    private static GameObjectPool<PopupNumber> objectPool;
    private const float DefaultPopupLocalScale = 1;
	
	public void Initialize()
	{
        PopupNumber tempTemplatePopUpNumber = Instantiate(popupNumberPrefab) as PopupNumber;
        tempTemplatePopUpNumber.transform.SetParent(PopupNumberPool);
        objectPool = new GameObjectPool<PopupNumber>(tempTemplatePopUpNumber);
	}

    public void Recycle(PopupNumber popupNumberCanvas)
    {
        objectPool.Recycle(ref popupNumberCanvas);
    }

    public void CreateNewPopup(Vector3 popupCreationPoint, string textToDisplay, Color textColor, float size = 0)
    {
        var popUpCanvas = objectPool.GetFree();

        // When GetFree yields null, no popup is shown.
        if (popUpCanvas == null)
        {
            return;
        }

        popUpCanvas.transform.SetParent(this.transform);
        popUpCanvas.Actuate(textToDisplay, textColor);
        popUpCanvas.enabled = true;
        // Snaps the height to one of two rows: a y above -300 becomes -330 and any other y becomes
        // -530, so y = -100 gives -330 and y = -400 gives -530.
        popupCreationPoint.y = popupCreationPoint.y > -300 ? -330 : -530;
        popUpCanvas.transform.localPosition = popupCreationPoint;
        popUpCanvas.transform.localRotation = Quaternion.identity;
        if (size != 0)
        {
            popUpCanvas.transform.localScale = new Vector3(size, size, size);
        }
        else
        {
            popUpCanvas.transform.localScale = new Vector3(DefaultPopupLocalScale, DefaultPopupLocalScale, DefaultPopupLocalScale);
        }
    }
}
