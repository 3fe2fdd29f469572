using UnityEngine;

/// <summary>
/// Reads the player's buttons.
/// </summary>
public static class InputHandler
{
	public static bool GetFireButtonHeld()
	{
		return Input.GetButton("Fire1");
	}
}
