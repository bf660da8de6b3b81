using UnityEngine;

// The game's normal time scale, put back after pauses.
public static class GameSpeed
{
	private const float DEFAULT_SPEED = 1f;

	public static float Speed { get; private set; }

	public static void init()
	{
		Speed = DEFAULT_SPEED;
		Time.timeScale = Speed;
	}

	public static void resume_default_game_speed()
	{
		Time.timeScale = Speed;
	}
}
