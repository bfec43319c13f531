/*
 * Single persistent object, found by the "Scene Manager" tag, that carries menu choices and each
 * player's lives across scene loads. In a multiplayer level it builds an on-screen scoreboard and
 * refreshes it every frame. Once at most one object is still tagged "Player", it either names the
 * one player with lives left as winner and returns to Menu, or reloads the level. While Menu is
 * loaded, scores are reset to startingLives every frame.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour {
	
	public int startingLives = 5;
	public int totalPlayers = 1;
	
	public string[] levelList;
	public int levelSelection;
	public int[] score;
	
	public GameObject[] scoreboard;
	public GUIText[] scoreboardText;
	public Color[] guiTextColor;
	private bool ready = false;
	/// <summary>
	/// Set once the round-end decision is made so it is not repeated every frame; OnLevelWasLoaded
	/// clears it.
	/// </summary>
	private bool toggle = false;
	
	public Font guiFont;
	public Font guiEndFont;
	
	public bool muteMusic;
	public AudioSource music;
	
	void Awake() {
		GameObject[] sceneManagers = GameObject.FindGameObjectsWithTag("Scene Manager");
		// A copy brought in by a later scene finds the persisted one as well and destroys itself.
		if (sceneManagers.Length > 1) {
			Destroy(this.gameObject);
			return;
		}
		
		string level = Application.loadedLevelName;
		
		ResetScore();
		if (level != "Menu") {
			if (!ready) {
				CreateScoreboard();
				ready = true;
				print ("Ready");
			}
		}
		
		DontDestroyOnLoad(transform.gameObject);
	}
	
	void Update () {
		string level = Application.loadedLevelName;
		
		if (Input.GetKeyDown(KeyCode.M)) {
			muteMusic = !muteMusic;
			music.mute = muteMusic;
		}
		
		if (level == "Menu") {
			// Rebuilding every frame keeps score sized to totalPlayers while it is changed in the
			// menu.
			ResetScore();
			ready = false;
		} else {
			if (totalPlayers > 1) {
				UpdateScoreboard();
				
				if (GameObject.FindGameObjectsWithTag("Player").Length <= 1 && !toggle) {
					print ("Restarting Level");
					toggle = true;
					
					int deadPlayers = 0;
					int winningPlayer = 0;
					// The loop counts the dead players; on its last pass it decides whether the
					// match ends or restarts.
					for (int i = 0; i < totalPlayers; i++) {
						if (score [i] <= 0) {
							deadPlayers++;
						}
						// With three players and two at zero lives, deadPlayers is 2, equal to
						// totalPlayers-1, so the match ends; with only one at zero, the level
						// reloads.
						if (i < totalPlayers-1) {
							continue;
						}
						
						if (deadPlayers == totalPlayers-1) {
							ShowScore(true);
							
							GameObject EndSplash = new GameObject("text");
							GUIText guitext = (GUIText)EndSplash.AddComponent(typeof(GUIText));
							guitext.alignment = TextAlignment.Center;
							guitext.anchor = TextAnchor.MiddleCenter;
							guitext.transform.position = new Vector3(0.5f, 0.5f, 0);
							
							// The winner is the highest index still holding lives.
							for (int j = 0; j < totalPlayers; j++) {
								if (score[j] > 0) {
									winningPlayer = j;	
								}
							}
							guitext.text = "Player " + (winningPlayer+1) + "\n\n\n Wins";
							
							guitext.font = guiEndFont;
							
							guitext.color = guiTextColor[winningPlayer];
							
							CameraFade.StartAlphaFade(Color.black, false, 1, 6.0f, () => {
								Application.LoadLevel("Menu");
							});
						} else {
							CameraFade.StartAlphaFade(Color.black, false, 1, 3.0f, () => {
								Application.LoadLevel(Application.loadedLevel);
							});
						}
					}
				}
			}
			
		}
	}
	
	/// <summary>
	/// Hides every entry; CreateScoreboard schedules this parameterless form through Invoke.
	/// </summary>
	void ShowScore () {
		for (int i = 0; i < scoreboardText.Length; i++) {
			scoreboardText[i].enabled = false;
		}
	}
	
	void ShowScore (bool show) {
		for (int i = 0; i < scoreboardText.Length; i++) {
			scoreboardText[i].enabled = show;
		}
	}
	
	void OnLevelWasLoaded () {
		string level = Application.loadedLevelName;
		toggle = false;
		
		CameraFade.StartAlphaFade(Color.black, true, 1, 0.5f);
		if (score.Length <= 0) {
			ResetScore();
		}
		
		if (level != "Menu" && totalPlayers > 1) {
			CreateScoreboard();
		} else {
			ResetScore();
		}
	}
	
	void ResetScore () {
		score = new int[totalPlayers];
		for (int i = 0; i < score.Length; i++) {
			score[i] = startingLives;
		}
	}
	
	void CreateScoreboard () {
		scoreboard = new GameObject[score.Length];
		scoreboardText = new GUIText[score.Length];
		guiTextColor = new Color[score.Length];
		
		for (int i = 0; i < score.Length; i++) {
			scoreboard[i] = new GameObject("Scoreboard (Player " + i + ")");
			scoreboardText[i] = (GUIText)scoreboard[i].AddComponent(typeof(GUIText));
			scoreboardText[i].alignment = TextAlignment.Center;
			scoreboardText[i].anchor = TextAnchor.UpperCenter;
			
			Vector3 position = new Vector3(0, 1, 0);
			float numberOfplayers = totalPlayers;
			// Entries are spread evenly across the top of the screen: with three players, the x
			// positions are 0.25, 0.5 and 0.75.
			float offset = (1/(numberOfplayers+1))*(i+1);
			print ("Offset " + i + ": " + offset);
			position.x = offset;
			scoreboardText[i].transform.position = position;
			
			scoreboardText[i].font = guiFont;
		}
		
		ShowScore(true);
		// The scoreboard shows for 6 seconds after creation, then hides until the match-end branch
		// turns it back on.
		Invoke ("ShowScore", 6);
	}
	
	void UpdateScoreboard () {
		for (int i = 0; i < score.Length; i++) {
			scoreboardText[i].color = guiTextColor[i];
			scoreboardText[i].text = score[i].ToString();
		}
	}
}
