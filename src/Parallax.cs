using UnityEngine;

/// <summary>
/// The background: moves left at universo.speed; initialize() puts it back where it started.
/// </summary>
public class Parallax : MonoBehaviour
{
	Vector2 first_position;

	void Start()
	{
		first_position = transform.position;
	}

	void Update()
	{
		transform.position = new Vector2(transform.position.x - universo.speed * Time.deltaTime, transform.position.y);
	}

	public void initialize()
	{
		transform.position = first_position;
	}
}
