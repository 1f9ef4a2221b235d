/*
 * Freezes game time while the pause panel is enabled and restores it when the panel is disabled.
 * Restart first tears down the spawned helis, rivals, police and player and zeroes their counters,
 * then restores time and, after a short delay, resets statistics, re-prepares the camera and sets
 * the state to PREPARETOPLAY.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausePanelControl : MonoBehaviour
{

	public GameObject rootPanel;
	public GameObject settingsPanel;
	
	private void OnEnable ()
	{
		// Zeroing fixedDeltaTime as well as timeScale also halts the fixed physics step while
		// paused.
		Time.timeScale = 0;
		Time.fixedDeltaTime = 0f;
	}

	private void OnDisable ()
	{
		Time.timeScale = 1;
		// fixedDeltaTime is rebuilt as the base step times timeScale, which is 1 here.
		Time.fixedDeltaTime = GameData.FIXED_TIME_VAL * Time.timeScale;
	}

	public void showSettings ()
	{
		rootPanel.SetActive (false);
		settingsPanel.SetActive (true);
	}

	public void closeSettings ()
	{
		rootPanel.SetActive (true);
		settingsPanel.SetActive (false);
	}

	public void ResumeGame ()
	{
		GameData.CURRENT_GAME_STATE = GameState.PLAY;
	}
	
	public void RestartGame ()
	{
		destroyGameObjects ();
		
		// Time must run again before Invoke, because Invoke counts scaled time and would never
		// fire at timeScale 0.
		Time.timeScale = 1;
		Time.fixedDeltaTime = GameData.FIXED_TIME_VAL * Time.timeScale;
		
		Invoke ("restartGameDelay", .15f);
	}
	
	public void restartGameDelay ()
	{
		GameIstatistics.reset ();
		CameraControl camControl = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<CameraControl> ();
		camControl.prepareGame ();
		GameData.CURRENT_GAME_STATE = GameState.PREPARETOPLAY;
	}
	
	public void destroyGameObjects ()
	{
		// The manager's list and index are reset so it no longer walks objects destroyed below.
		IAManager IAmng = GameObject.Find ("IAManagerObj").GetComponent<IAManager> ();
		IAmng.updateIndex = 0;
		IAmng.iaObjects.Clear ();

		GameObject[] helis = GameObject.FindGameObjectsWithTag ("heli");
		foreach (GameObject heli in helis) {
			Destroy (heli);
		}
		HeliControl.currentHeliCount = 0;
		
		GameObject[] rivals = GameObject.FindGameObjectsWithTag ("rival");
		foreach (GameObject rival in rivals) {
			Destroy (rival);
		}

		GameObject[] polices = GameObject.FindGameObjectsWithTag ("police");
		foreach(GameObject police in polices) {
			Destroy(police);
		}
		PoliceControl.currentActivePoliceCount = 0;


		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		Destroy (player);
	}
	
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			ResumeGame ();
		}
	}
	

}
