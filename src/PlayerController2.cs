using UnityEngine;

/// <summary>
/// The player's script on eddie: its state, and the "dead" animation while the state is DEAD.
/// </summary>
public class PlayerController2 : MonoBehaviour
{
	public PlayerState state;

	/// <summary>
	/// Puts the player back at the start of a run, in the bottom lane.
	/// </summary>
	public void Reset()
	{
		state = PlayerState.BOTTOM;
	}

	void Update()
	{
		if (state == PlayerState.DEAD) {
			GetComponent<Animator>().SetBool("dead", true);
		}
	}
}
