public class ToastData
{
    public string id;
    // May hold a {0} for ToastHelper.ShowToast(id, detail).
    public string description;
}
