/*
 * Runs the screens and round cycle of a Unity 2D game: home screen, tutorial pages, play, game
 * over and the return home. Update checks, in order, the home slide-in (displayHome), the running
 * round (jugando) and the idle screens, where a tap is ray-cast to a tagged button. Scores are
 * drawn as three digit sprites, and the best score is kept in PlayerPrefs under "highscore" and
 * reported to the Social leaderboard when signed in. Static flags such as puntaje, gameOver,
 * dying, spawnCall and numEnemigosPantalla are shared with other components, and spawnAction adds
 * enemies from them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using ChartboostSDK;

public class universo : MonoBehaviour
{

	public Rigidbody2D jabaliAzul;
	public Rigidbody2D jabaliVerde;
	public Rigidbody2D jabaliRojo;
	public float speed2;
	public int timeSpawn = 1;
	public SpriteRenderer centena;
	public SpriteRenderer decena;
	public SpriteRenderer unidad;
	public SpriteRenderer centenaA;
	public SpriteRenderer decenaA;
	public SpriteRenderer unidadA;
	public SpriteRenderer centenaH;
	public SpriteRenderer decenaH;
	public SpriteRenderer unidadH;
	public SpriteRenderer centenaHome;
	public SpriteRenderer decenaHome;
	public SpriteRenderer unidadHome;
	public Sprite cero;
	public Sprite uno;
	public Sprite dos;
	public Sprite tres;
	public Sprite cuatro;
	public Sprite cinco;
	public Sprite seis;
	public Sprite siete;
	public Sprite ocho;
	public Sprite nueve;
	public Sprite ceroA;
	public Sprite unoA;
	public Sprite dosA;
	public Sprite tresA;
	public Sprite cuatroA;
	public Sprite cincoA;
	public Sprite seisA;
	public Sprite sieteA;
	public Sprite ochoA;
	public Sprite nueveA;
	/// <summary>
	/// Both arrays are indexed by digit value, so element 0 is the zero sprite and element 9 is the
	/// nine sprite; the A set is used on the home and game over screens.
	/// </summary>
	private Sprite[] arrayOfSprites;
	private Sprite[] arrayOfSpritesA;
	public Transform bck1;
	public Transform piso1;
	public Transform gameover;
	public Transform home;
	public Transform eddie;
	/// <summary>
	/// Static, so other components can raise the score; Update redraws it every frame while a round
	/// runs.
	/// </summary>
	public static int puntaje = 0;
	public static float verticalSpeed = 10f;
	public static bool spawn = false;
	public static bool spawning = false;
	public static bool spawned = false;
	public static bool spawnCall = false;
	public static bool llamado = false;
	/// <summary>
	/// spawnAction adds an enemy only while this count is below 2 and adds one to it on each spawn.
	/// </summary>
	public static int numEnemigosPantalla = 0;
	public static float conversor = 2.03f;
	/// <summary>
	/// Starts at 2.4 × 2.03 = 4.872; game over sets it to 0 and both the play and home buttons put
	/// this value back.
	/// </summary>
	public static float speed = 2.4f * conversor;
	public static bool jugando;
	public static bool gameOver;
	public static bool gameOverActivator = false;
	public static bool dying = false;
	int highscore;
	float tiempo_inicio;
	/// <summary>
	/// Each entry must carry a MovingParallax component, because the play button reads it from
	/// every entry without a check.
	/// </summary>
	public List<GameObject> parts = new List<GameObject>();
	public float slowMultiplier = 0.5f;
	public Parallax par;
	Vector2 original_position;
	public float moveTo;
	public float moveFrom;
	public float moveFromHS;
	public float moveTimer;
	public float moveTime;
	public bool displayHome = true;
	Vector2 home_original_position;
	int tutorial;
	public Transform tut1;
	public Transform tut2;
	public SpriteRenderer dodge;

	bool conectado;
	void Start()
	{
		// Starts loading ads at launch so that a later showInterstitial call may have one ready.
		Chartboost.cacheInPlay(CBLocation.Default);
		Social.localUser.Authenticate(ProcessAuthentication);
		// Builds the digit lookups before any score is drawn, so these lines must run before the
		// highscore sprites below are set.
		arrayOfSprites = new Sprite[] { cero, uno, dos, tres, cuatro, cinco, seis, siete, ocho, nueve };
		arrayOfSpritesA = new Sprite[] { ceroA, unoA, dosA, tresA, cuatroA, cincoA, seisA, sieteA, ochoA, nueveA };
		jugando = false;
		home.gameObject.SetActive(true);
		decena.gameObject.SetActive(false);
		unidad.gameObject.SetActive(false);
		eddie.gameObject.SetActive(false);
		tut1.gameObject.SetActive(false);
		tut2.gameObject.SetActive(false);
		if(PlayerPrefs.HasKey("highscore")){
			highscore = PlayerPrefs.GetInt("highscore");
		}else{
			highscore = 0;
		}
		// Splits the score into digits; for example 347 gives 347/100 = 3, (347/10)%10 = 4 and
		// 347%10 = 7. Three digits cover 0 to 999.
		int centHome = highscore / 100;
		int decHome = (highscore / 10) % 10;
		int unidHome = highscore % 10;
		centenaHome.sprite = arrayOfSpritesA[centHome];
		// The hundreds digit is shown only when it is not zero, so 47 is drawn with two digits.
		if(centHome > 0){
			centenaHome.gameObject.SetActive(true);
		}
		decenaHome.sprite = arrayOfSpritesA[decHome];
		unidadHome.sprite = arrayOfSpritesA[unidHome];
		// Saved so the play button can move every parallax part back to the floor's start
		// position.
		original_position = piso1.position;
		moveTimer = 0f;
		moveTo = 0f;
		moveTime = 0.8f;
		// Start values for the slide-in; Update moves the panel from here to moveTo and the
		// highscore digits to -3.91 over moveTime seconds.
		moveFrom = home.localPosition.y;
		moveFromHS = unidadHome.transform.localPosition.y;
		home_original_position = home.position;
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		GooglePlayGames.PlayGamesPlatform.Activate();
		// Only this callback, which runs after the platform is activated, and the leaderboard
		// retry set conectado, which controls score reporting and the leaderboard view.
		Social.localUser.Authenticate((bool success) => {
			conectado = success;
			Debug.Log("c: " + conectado);
		});
	}

	void OnEnable(){
		Chartboost.cacheInterstitial (CBLocation.Default);
	}
	void Update()
	{
		// Lowers the alpha of the dodge hint by 0.015 each frame, so it fades from 1 to 0 in about
		// 67 frames and is then hidden.
		Color updColor = dodge.color;
		updColor.a = updColor.a - 0.015f;
		dodge.color = updColor;
		if (updColor.a <= 0f) {
			dodge.gameObject.SetActive (false);
		}
		// Three seconds after play is pressed, llamado is turned into one spawn request, and
		// llamado is cleared so this happens once per round.
		if (Time.time - tiempo_inicio >= 3f && llamado) {
			llamado = false;
			spawnCall = true;
		}
		if (displayHome) {
			moveTimer += Time.deltaTime;
			// Lerp clamps the ratio at 1, so if moveTimer runs past moveTime the positions stop at
			// their end values.
			home.transform.localPosition = new Vector2 (0f, Mathf.Lerp (moveFrom, moveTo, moveTimer / moveTime));
			unidadHome.transform.localPosition = new Vector3 (unidadHome.transform.localPosition.x, Mathf.Lerp (moveFromHS, -3.91f, moveTimer / moveTime), -1);
			decenaHome.transform.localPosition = new Vector3 (decenaHome.transform.localPosition.x, Mathf.Lerp (moveFromHS, -3.91f, moveTimer / moveTime), -1);
			centenaHome.transform.localPosition = new Vector3 (centenaHome.transform.localPosition.x, Mathf.Lerp (moveFromHS, -3.91f, moveTimer / moveTime), -1);
			Debug.Log (unidadH.transform.localPosition);
			// When the slide is done the panel is snapped to zero and the flag is cleared, so the
			// other branches run from the next frame on.
			if (moveTimer > moveTime) {
				home.transform.localPosition = Vector2.zero;
				displayHome = false;
			}
		} else if (jugando) {
			// When another component sets dying, the player's state is forced to DEAD on every
			// frame of the round.
			if (dying) {
				PlayerController2 ec = eddie.GetComponent<PlayerController2> ();
				ec.state = PlayerState.DEAD;
			}
			if (!gameOver) {
				int cent = puntaje / 100;
				int dec = (puntaje / 10) % 10;
				int unid = puntaje % 10;
				centena.sprite = arrayOfSprites [cent];
				if(cent > 0){
					centena.gameObject.SetActive(true);
				}
				decena.sprite = arrayOfSprites [dec];
				unidad.sprite = arrayOfSprites [unid];
				// spawnAction is called only while a request is pending; it clears spawnCall
				// itself after a spawn.
				if (jugando && spawnCall) {
					spawnAction ();
				}
			} else {
				// Random.Range with int bounds excludes the upper bound, so premio is 1, 2 or 3
				// and an interstitial is shown on about one game over in three.
				int premio = Random.Range (1, 4);
				if (premio == 1) {
					Chartboost.showInterstitial(CBLocation.Default);
				}
				int cent = puntaje / 100;
				int dec = (puntaje / 10) % 10;
				int unid = puntaje % 10;
				home.parent.FindChild("boton_play_gameover").gameObject.SetActive(true);
				home.parent.FindChild("boton_home").gameObject.SetActive(true);
				home.parent.FindChild("boton_leaderboard_gameover").gameObject.SetActive(true);
				// The new best is saved and reported only when it beats the stored value; an equal
				// score changes nothing.
				if(puntaje > highscore){
					highscore = puntaje;
					PlayerPrefs.SetInt("highscore", highscore);
					if (conectado) {
						Social.ReportScore (highscore, "LEADERBOARD_ID", (bool success) => {
						});
					}
				}
				unidadA.gameObject.SetActive(true);
				unidadH.gameObject.SetActive(true);
				decenaA.gameObject.SetActive(true);
				decenaH.gameObject.SetActive(true);
				centenaA.sprite = arrayOfSpritesA[cent];
				if(cent > 0){
					centenaA.gameObject.SetActive(true);
				}
				decenaA.sprite = arrayOfSpritesA[dec];
				unidadA.sprite = arrayOfSpritesA[unid];
				cent = highscore / 100;
				dec = (highscore / 10) % 10;
				unid = highscore % 10;
				centenaH.sprite = arrayOfSpritesA[cent];
				if(cent > 0){
					centenaH.gameObject.SetActive(true);
				}
				decenaH.sprite = arrayOfSpritesA[dec];
				unidadH.sprite = arrayOfSpritesA[unid];
				// Clearing both jugando and gameOver makes this branch run exactly once per game
				// over; the next frame falls through to the idle tap handling.
				slowMultiplier = .5f;
				jugando = false;
				gameover.gameObject.SetActive (true);
				centena.gameObject.SetActive (false);
				decena.gameObject.SetActive (false);
				unidad.gameObject.SetActive (false);
				gameOver = false;
				speed = 0;
			}
		} else {
			if (Input.GetMouseButtonUp (0)) {
				// Clears the buttons for this frame so other scripts do not react to the same tap.
				Input.ResetInputAxes();
				AudioSource miAudio = GetComponent<AudioSource>();
				miAudio.Play();
				// Tutorial value 0 means taps go to the buttons; 1 and 2 mean a tutorial page is
				// open and any tap moves to the next step.
				if (tutorial == 0) {
					Vector2 posicion2 = Input.mousePosition;
					// A zero-length ray hits only the collider under the tapped point, and its tag
					// selects the button.
					RaycastHit2D rayo = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (posicion2), Vector2.zero);

					// si el rayo ha colisionado con un objeto
					if (rayo) {

						if (rayo.collider.gameObject.tag == "play") {
							puntaje = 0;
							// Removes every object tagged Clone so that no enemy from the previous
							// round remains.
							GameObject[] clones = GameObject.FindGameObjectsWithTag ("Clone");
							foreach (GameObject part in clones) {
								Destroy (part);
							}
							foreach (GameObject mount in parts) {
								MovingParallax mp = mount.GetComponent<MovingParallax> ();
								mp.position = original_position;
							}
							Animator eda = eddie.GetComponent<Animator>();
							eda.SetBool("dead", false);
							home.gameObject.SetActive (false);
							gameover.gameObject.SetActive (false);
							home.parent.FindChild ("boton_play").gameObject.SetActive (false);
							home.parent.FindChild ("boton_play_gameover").gameObject.SetActive (false);
							home.parent.FindChild ("boton_home").gameObject.SetActive (false);
							home.parent.FindChild ("boton_leaderboard_gameover").gameObject.SetActive (false);
							home.parent.FindChild ("boton_leaderboard").gameObject.SetActive (false);
							eddie.gameObject.SetActive (true);

							//devuelvo las coordenadas del personaje
							eddie.position	= new Vector2(eddie.position.x,1.66f);
							// Eddie is placed at height 1.66, the same lower height used for enemy
							// spawns, before his controller is reset.
							eddie.GetComponent<PlayerController2> ().Reset ();

							decena.gameObject.SetActive (true);
							unidad.gameObject.SetActive (true);
							unidadA.gameObject.SetActive(false);
							unidadH.gameObject.SetActive(false);
							decenaA.gameObject.SetActive(false);
							decenaH.gameObject.SetActive(false);
							centenaA.gameObject.SetActive(false);
							centenaH.gameObject.SetActive(false);

							decenaHome.gameObject.SetActive(false);
							unidadHome.gameObject.SetActive(false);
							centenaHome.gameObject.SetActive(false);
							// Setting jugando, llamado and tiempo_inicio together starts the round
							// and the three-second wait before the first enemy.
							jugando = true;
							llamado = true;
							tiempo_inicio = Time.time;
							PlayerControl.moving = false;
							PlayerControl.isUp = false;
							eddie.eulerAngles = Vector3.zero;
							CircleCollider2D cira = eddie.GetComponent<CircleCollider2D> ();
							cira.enabled = true;
							speed = 2.4f * conversor;
							par.initialize ();
							dodge.gameObject.SetActive(true);
							// Reuses the color read at the top of Update with full alpha, so the
							// dodge hint fades again from 1.
							updColor.a = 1f;
							dodge.color = updColor;
						}else if(rayo.collider.gameObject.tag == "home"){
							gameover.gameObject.SetActive(false);
							home.gameObject.SetActive(true);
							home.parent.FindChild("boton_play_gameover").gameObject.SetActive(false);
							home.parent.FindChild("boton_play").gameObject.SetActive(true);
							home.parent.FindChild("boton_home").gameObject.SetActive(false);
							home.parent.FindChild("boton_leaderboard_gameover").gameObject.SetActive(false);
							home.parent.FindChild("boton_leaderboard").gameObject.SetActive(true);
							// Putting the panel back and clearing moveTimer restarts the slide-in
							// on the next frame.
							home.position = home_original_position;
							displayHome = true;
							moveTimer = 0f;
							speed = 2.4f * conversor;
							decena.gameObject.SetActive(false);
							unidad.gameObject.SetActive(false);
							unidadA.gameObject.SetActive(false);
							unidadH.gameObject.SetActive(false);
							decenaA.gameObject.SetActive(false);
							decenaH.gameObject.SetActive(false);
							centenaA.gameObject.SetActive(false);
							centenaH.gameObject.SetActive(false);
							decenaHome.gameObject.SetActive(true);
							unidadHome.gameObject.SetActive(true);
							centenaHome.gameObject.SetActive(false);
							// Reloads the stored best so the home digits include any score just
							// saved at game over.
							if(PlayerPrefs.HasKey("highscore")){
								highscore = PlayerPrefs.GetInt("highscore");
							}else{
								highscore = 0;
							}
							int centHome = highscore / 100;
							int decHome = (highscore / 10) % 10;
							int unidHome = highscore % 10;
							centenaHome.sprite = arrayOfSpritesA[centHome];
							if(centHome > 0){
								centenaHome.gameObject.SetActive(true);
							}
							decenaHome.sprite = arrayOfSpritesA[decHome];
							unidadHome.sprite = arrayOfSpritesA[unidHome];
						}else if(rayo.collider.gameObject.tag == "tutorial"){
							// Opens the first tutorial page and hides the buttons so the next tap
							// only turns pages.
							tutorial = 1;
							tut1.gameObject.SetActive(true);
							home.parent.FindChild("boton_play_gameover").gameObject.SetActive(false);
							home.parent.FindChild("boton_play").gameObject.SetActive(false);
							home.parent.FindChild("boton_home").gameObject.SetActive(false);
							home.parent.FindChild("boton_tutorial").gameObject.SetActive(false);
							decenaHome.gameObject.SetActive(false);
							unidadHome.gameObject.SetActive(false);
							centenaHome.gameObject.SetActive(false);
						}else if(rayo.collider.gameObject.tag == "leaderboard"){
							// When not signed in, a tap tries to sign in again instead of opening
							// the leaderboard, and a second tap is needed after success.
							if (conectado) {
								Social.ShowLeaderboardUI ();
							} else {
								Social.localUser.Authenticate ((bool success) => {
									conectado = success;
								});
							}
						}
					}
				}else{
					// Page one moves to page two; any other value closes the tutorial and brings
					// back the home buttons.
					if (tutorial == 1) {
						tut1.gameObject.SetActive(false);
						tut2.gameObject.SetActive(true);
						tutorial = 2;
					} else {
						tut2.gameObject.SetActive(false);
						tutorial = 0;
						home.parent.FindChild("boton_tutorial").gameObject.SetActive(true);
						home.parent.FindChild("boton_play").gameObject.SetActive(true);
						home.parent.FindChild("boton_leaderboard").gameObject.SetActive(true);
						decenaHome.gameObject.SetActive(true);
						unidadHome.gameObject.SetActive(true);
						// Only the visibility of the home digits is restored here; their sprites
						// stay as set earlier.
						if(PlayerPrefs.HasKey("highscore")){
							highscore = PlayerPrefs.GetInt("highscore");
						}else{
							highscore = 0;
						}
						int centHome = highscore / 100;
						if(centHome > 0){
							centenaHome.gameObject.SetActive(true);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Closes the application; it is static so it can be called without an instance.
	/// </summary>
	public static void endGame()
	{
		Application.Quit();
	}
    
	public void spawnAction()
	{
		// Caps the enemies on screen at two; when the cap is reached the request stays set and
		// Update tries again on each frame.
		if (numEnemigosPantalla < 2) {
			spawning = true;
			spawned = false;
			// Both ranges exclude their upper bound: cada picks one of three enemy kinds and rnd
			// picks one of two heights.
			int cada = UnityEngine.Random.Range (1, 4);
			int rnd = UnityEngine.Random.Range (1, 3);
			float altura;

			// 1.66 is the lower height and 4.36 the upper one; each enemy starts at x 12.35.
			if (rnd == 1) {
				altura = 1.66f;
			} else {
				altura = 4.36f;
			}
			if (cada == 1) {
				Instantiate (jabaliVerde, new Vector3 (12.35f, altura, 0), Quaternion.identity);
			} else if (cada == 2) { 
				Instantiate (jabaliAzul, new Vector3 (12.35f, altura, 0), Quaternion.identity);
			} else {
				Instantiate (jabaliRojo, new Vector3 (12.35f, altura, 0), Quaternion.identity);
			}
			// Clearing the request means each request yields at most one enemy.
			spawnCall = false;
			numEnemigosPantalla++;
		}
	}
	/// <summary>
	/// Callback for the first sign-in attempt in Start; it only logs the result and does not change
	/// conectado.
	/// </summary>
	void ProcessAuthentication (bool success) {
		if (success) {
			Debug.Log ("Authenticated, checking achievements");
		} else {
			Debug.Log ("Failed to authenticate");
		}
	}
}
public enum EnemyState { BOTTOM, SWITCHING, TOP }
/// <summary>
/// DEAD is the value Update forces on the player while dying is set.
/// </summary>
public enum PlayerState { BOTTOM, SWITCHING, TOP, DEAD, CRY, NONE, WAITING }
