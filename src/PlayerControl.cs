using UnityEngine;

/// <summary>
/// The player's lane-switch flags, which universo clears at the start of each run.
/// </summary>
public class PlayerControl : MonoBehaviour
{
	public static bool moving;
	public static bool isUp;
}
