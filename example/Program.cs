// The start: does Unity's part for universo. It builds the scene, runs frames at 60 a second and
// takes one command a line from standard input, then prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Game
{
	static readonly FieldInfo[] statics = typeof(universo).GetFields(BindingFlags.Public | BindingFlags.Static);
	static readonly object[] fresh = statics.Select(f => f.GetValue(null)).ToArray();

	public static void Main()
	{
		Build();
		// The home menu slides in first; the game takes no taps until it is in place.
		Run("wait 1");
		while (Run(Console.ReadLine() ?? "quit")) { }
	}

	public static GameObject Find(string name) => GameObject.scene.Find(g => g.name == name);

	/// <summary>
	/// A new scene as universo expects it, with universo's statics as at a fresh start.
	/// </summary>
	public static universo Build()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		GameObject.scene.Clear();
		for (int i = 0; i < statics.Length; i++) {
			statics[i].SetValue(null, fresh[i]);
		}
		Application.hasQuit = false;
		Camera.main = new GameObject("camera").AddComponent<Camera>();
		GameObject game = new GameObject("universo");
		universo u = game.AddComponent<universo>();
		game.AddComponent<AudioSource>();
		foreach (FieldInfo f in typeof(universo).GetFields()) {
			if (f.FieldType == typeof(Sprite)) {
				f.SetValue(u, new Sprite { name = f.Name });
			} else if (f.FieldType == typeof(Transform)) {
				f.SetValue(u, new GameObject(f.Name).transform);
			} else if (f.FieldType == typeof(SpriteRenderer)) {
				f.SetValue(u, new GameObject(f.Name).AddComponent<SpriteRenderer>());
			} else if (f.FieldType == typeof(Rigidbody2D)) {
				GameObject prefab = new GameObject(f.Name) { tag = "Clone" };
				GameObject.scene.Remove(prefab);
				f.SetValue(u, prefab.AddComponent<Rigidbody2D>());
			}
		}
		Transform menu = new GameObject("menu").transform;
		u.home.parent = menu;
		u.home.localPosition = new Vector2(0, 10);
		string[] buttons = "boton_play:play boton_play_gameover:play boton_home:home boton_tutorial:tutorial boton_leaderboard:leaderboard boton_leaderboard_gameover:leaderboard".Split(' ');
		for (int i = 0; i < buttons.Length; i++) {
			string[] button = buttons[i].Split(':');
			GameObject b = new GameObject(button[0]) { tag = button[1] };
			b.transform.parent = menu;
			b.transform.localPosition = new Vector2(2 * i - 5, -1.5f);
			b.AddComponent<CircleCollider2D>();
		}
		foreach (string hidden in "centena centenaHome centenaA decenaA unidadA centenaH decenaH unidadH gameover boton_play_gameover boton_home boton_leaderboard_gameover".Split(' ')) {
			Find(hidden).SetActive(false);
		}
		u.centenaHome.transform.position = new Vector2(-1, -10);
		u.decenaHome.transform.position = new Vector2(0, -10);
		u.unidadHome.transform.position = new Vector2(1, -10);
		u.eddie.position = new Vector2(-5, 1.66f);
		u.eddie.gameObject.AddComponent<PlayerController2>();
		u.eddie.gameObject.AddComponent<Animator>();
		u.eddie.gameObject.AddComponent<CircleCollider2D>();
		u.parts.Add(u.piso1.gameObject);
		u.piso1.gameObject.AddComponent<MovingParallax>();
		u.par = u.bck1.gameObject.AddComponent<Parallax>();
		// universo updates last, as its reset of the floor and background must hold at the end of a frame.
		GameObject.scene.Remove(game);
		GameObject.scene.Add(game);
		return u;
	}

	/// <summary>
	/// Runs one command and prints the screen; false once the application has quit.
	/// </summary>
	public static bool Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault()) {
			case "wait":
				for (int i = (int)Math.Round(float.Parse(words[1]) * 60); i > 0; i--) {
					Host.Frame(1f / 60);
				}
				break;
			case "tap":
				if (words.Length > 2) {
					Input.mousePosition = new Vector2(float.Parse(words[1]), float.Parse(words[2]));
				} else {
					Camera c = Camera.main;
					float unit = 2 * c.orthographicSize / c.pixelHeight;
					Vector3 at = Find(words[1]).transform.position - c.transform.position;
					Input.mousePosition = new Vector2(at.x / unit + c.pixelWidth / 2f, at.y / unit + c.pixelHeight / 2f);
				}
				Input.mouseUp = true;
				Host.Frame(1f / 60);
				break;
			case "set":
				FieldInfo field = typeof(universo).GetField(words[1]);
				field.SetValue(null, Convert.ChangeType(words[2], field.FieldType));
				break;
			case "quit":
				universo.endGame();
				break;
		}
		Console.WriteLine(Screen());
		return !Application.hasQuit;
	}

	public static string Screen() => string.Join(" | ", GameObject.scene.Where(g => g.activeSelf).Select(g =>
		g.name + (g.GetComponent<SpriteRenderer>()?.sprite is Sprite s ? "=" + s.name : "") + " " + (Vector2)g.transform.position));
}
