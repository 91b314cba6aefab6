using UnityEngine;

/// <summary>
/// A floor part: moves left at universo.speed, so speed 0 at game over stops it.
/// </summary>
public class MovingParallax : MonoBehaviour
{
	public Vector2 position;

	void Start()
	{
		position = transform.position;
	}

	void Update()
	{
		position.x -= universo.speed * Time.deltaTime;
		transform.position = position;
	}
}
