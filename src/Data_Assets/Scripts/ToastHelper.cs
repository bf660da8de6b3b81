/*
 * Shows short messages by toast ID, read from DataManager.toastDataDic, which LoadData must have
 * filled. The constants below are the keys into that table.
 */
using UnityEngine;

public class ToastHelper : Module<ToastHelper>
{
    #region Toast ID
    public const string Toast_SkillNotUnlock	    = "1";
    public const string Toast_NoCash	            = "2";
    public const string Toast_NoSkillPoints	        = "3";
    public const string Toast_CollectionNotUnlock	= "4";
    public const string Toast_PurchaseSuccess	    = "5";
    public const string Toast_PurchaseFailed	    = "6";
    public const string Toast_QuestNotComplete	    = "7";
    public const string Toast_ADNotAvailable	    = "8";
    public const string Toast_ShakePointsNotEnough	= "9";
		public const string Toast_PurchasePrizeNotAvailable = "10";
    #endregion
    
    public void ShowToast(string id)
    {
        // The indexer throws KeyNotFoundException for an unknown ID before any message is shown.
        Debug.Log(DataManager.toastDataDic[id].description);
	// The no-cash and ad-unavailable IDs open dialogs instead of the platform toast.
	if (id == Toast_NoCash)
	{
		GUIManager.NotEnoughCashDialog.Show(false);
	}
	else if (id == Toast_ADNotAvailable)
	{
		GUIManager.MessageDialog.Show("Video Reward", "No video are available right now.\nTry again later.");
	}
	else
	{
		Platform.ToastShort(DataManager.toastDataDic[id].description);
	}
    }

    public void ShowToast(string id, string detail)
    {
        // The description's {0} placeholder is filled with detail.
        Platform.ToastShort (string.Format(DataManager.toastDataDic[id].description, detail));
    }
};
