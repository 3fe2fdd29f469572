using UnityEngine;

/// <summary>
/// Holds the game's state that the scripts ask about, such as whether it is paused.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager instance;

	public bool paused;

	void Awake()
	{
		instance = this;
	}

	public bool IsPaused()
	{
		return paused;
	}
}
