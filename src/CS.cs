using UnityEngine;

/// <summary>
/// Shared state: the master and the player, the input lock, the level's distances, the id counter
/// for events that spread through the network, the flash colours and the launch settings.
/// </summary>
public static class CS
{
	public static Master master;
	public static Player player;
	
	public static float lockTime = 0f;
	
	public static float levelStartDelay = 1f;
	public static float levelDist;
	public static float networkCrosshairDist;
	public static float virusCrosshairdist;
	
	public static int idCount = 1;
	
	public static Color Royal = new Color(0.25f, 0.41f, 0.88f);
	public static Color Azure = new Color(0f, 0.5f, 1f);
	public static Color Golden = new Color(1f, 0.84f, 0f);
	
	public static bool demoTutorialMode = false;
	public static bool singleCameraMode = false;
	public static bool trailerMode = false;
	public static bool powerTestingMode = false;
	
	/// <summary>
	/// Input stays locked for the given seconds; a new lock never shortens a pending one.
	/// </summary>
	public static void LockInput (float time)
	{
		if (time > lockTime)
		{
			lockTime = time;
		}
	}
}
