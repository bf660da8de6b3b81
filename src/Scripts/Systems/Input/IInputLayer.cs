using System.Collections.Generic;

// A layer of InputManager: it sees the touches first and says whether the layers below get them too.
public interface IInputLayer
{
	bool should_continue_processing(List<TouchResult> touch_results);
}
