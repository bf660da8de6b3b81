public interface OnButtonClickListener
{
	void OnButtonClick(string buttonName, int buttonId);
}
