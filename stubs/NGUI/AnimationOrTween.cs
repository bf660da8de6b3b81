// Stand-in for NGUI's AnimationOrTween namespace (Tasharen NGUI, not available here): play directions for tweens.
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
