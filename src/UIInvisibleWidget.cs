// A widget that draws nothing: it only holds a place and a depth among the widgets.
public class UIInvisibleWidget : UIWidget
{
}
