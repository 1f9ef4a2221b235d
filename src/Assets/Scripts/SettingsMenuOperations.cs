/*
 * Edits settings panel values. Music, sound and sensitivity changes go straight into GameData once
 * loaded is set, while metric and steering types toggle in GameData on each press. Graphics
 * quality is held in changedGfxQuality and applied only by save in the main menu, where choosing
 * HIGH first asks for confirmation through closeDialogObj. save persists GameData in every scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenuOperations : MonoBehaviour {

	public Text meterValueText;
	public Text steeringValueText;
	public Text gfxValueText;
	
	public Toggle musicBtn;
	public Toggle soundBtn;
	
	public Slider musicSlider;
	public Slider soundSlider;
	public Slider tiltSlider;
	
	public GameObject closeDialogObj;
	public GameObject mainMenuObj;
	public GameObject gfxPanel;
	public GameObject tiltSens;
	
	/// <summary>
	/// Pending quality choice; load copies the saved value in and only save applies it.
	/// </summary>
	private GFXQuality changedGfxQuality = GFXQuality.NORMAL;
	private bool isGfxChanged;
	
	/// <summary>
	/// Gates the change handlers so they write to GameData only after updateValues has filled the
	/// controls; save clears it again.
	/// </summary>
	private bool loaded;
	
	public SelectCarMenuOperations selectCarMenuOps;

	public void load() {
		
		changedGfxQuality = GameData.CURRENT_GFX_QUALITY;
		updateValues ();
		isGfxChanged = false;
	}
	
	private void OnEnable() {
		
		if (GameData.GetCurrentScene() == GameScenes.MAINMENU) {
			// The graphics panel is shown only in the main menu, matching save, which applies
			// quality only there.
			gfxPanel.SetActive (true);
		}else {
			gfxPanel.SetActive (false);
		}
	}
	
	private void updateValues() {
		
		musicBtn.isOn = GameData.isMusicEnabled;
		soundBtn.isOn = GameData.isSoundEnabled;
		
		musicSlider.value = GameData.musicVolume;
		soundSlider.value = GameData.soundVolume;
		
		switch (GameData.CURRENT_METRIC_TYPE) {
		case MetricType.METER:
			meterValueText.text = "METER";
			break;
		case MetricType.MILE:
			meterValueText.text = "MILE";
			break;
		}
		
		switch (GameData.CURRENT_STEERING_TYPE) {
		case SteeringType.TILT:
			steeringValueText.text = "TILT";
			// One slider serves both modes: it shows tiltSens for tilt and touchSens for touch,
			// and sliderValuesChanged writes it back to whichever mode is active.
			tiltSlider.value = GameData.tiltSens;
			break;
		case SteeringType.TOUCH:
			steeringValueText.text = "TOUCH";
			tiltSlider.value = GameData.touchSens;
			break;
		}
		
		switch (changedGfxQuality) {
		case GFXQuality.LOW:
			gfxValueText.text = "LOW";
			break;
		case GFXQuality.NORMAL:
			gfxValueText.text = "NORMAL";
			break;
		case GFXQuality.HIGH:
			gfxValueText.text = "HIGH";
			break;
		}
		
		loaded = true;
	}
	
	
	/// <summary>
	/// The argument is unused; each call toggles between METER and MILE.
	/// </summary>
	public void changeMeter(int i) {
		switch (GameData.CURRENT_METRIC_TYPE) {
		case MetricType.METER:
			GameData.CURRENT_METRIC_TYPE = MetricType.MILE;
			break;
		case MetricType.MILE:
			GameData.CURRENT_METRIC_TYPE = MetricType.METER;
			break;
		}
		updateValues ();
		
	}
	
	public void changeSteering(int i) {
		switch (GameData.CURRENT_STEERING_TYPE) {
		case SteeringType.TILT:
			GameData.CURRENT_STEERING_TYPE = SteeringType.TOUCH;
			break;
		case SteeringType.TOUCH:
			GameData.CURRENT_STEERING_TYPE = SteeringType.TILT;
			break;
		}
		updateValues ();
		
	}
	
	public void changeGfx(int i) {
		
		// A positive i steps forward LOW→NORMAL→HIGH→LOW; zero or negative steps backward, e.g.
		// NORMAL with -1 gives LOW.
		if (i > 0) {
			switch (changedGfxQuality) {
			case GFXQuality.LOW:
				changedGfxQuality = GFXQuality.NORMAL;
				break;
			case GFXQuality.NORMAL:
				changedGfxQuality = GFXQuality.HIGH;
				break;
			case GFXQuality.HIGH:
				changedGfxQuality = GFXQuality.LOW;
				break;
			}
		}else{
			switch (changedGfxQuality) {
			case GFXQuality.LOW:
				changedGfxQuality = GFXQuality.HIGH;
				break;
			case GFXQuality.NORMAL:
				changedGfxQuality = GFXQuality.LOW;
				break;
			case GFXQuality.HIGH:
				changedGfxQuality = GFXQuality.NORMAL;
				break;
			}
		}
		
		isGfxChanged = true;
		
		updateValues ();
		
	}

	public void toggleButtonValuesChanged() {
		if(loaded) {
			GameData.isMusicEnabled = musicBtn.isOn;
			GameData.isSoundEnabled = soundBtn.isOn;
		}
	}
	
	public void sliderValuesChanged() {
		if (loaded) {
			GameData.musicVolume = musicSlider.value;
			GameData.soundVolume = soundSlider.value;
			
			switch (GameData.CURRENT_STEERING_TYPE) {
			case SteeringType.TILT:
				GameData.tiltSens = tiltSlider.value;
				break;
			case SteeringType.TOUCH:
				GameData.touchSens = tiltSlider.value;
				break;
			}
		}
	}
	
	public void saveQuery() {
		
		// Picking HIGH in the main menu opens a confirmation dialog instead of saving; any other
		// case saves at once.
		if (GameData.GetCurrentScene() == GameScenes.MAINMENU && isGfxChanged && changedGfxQuality == GFXQuality.HIGH) {
			closeDialogObj.GetComponent<Animator>().SetBool ("isEnabled", true);
		}else{
			save ();
		}
	}
	
	public void save() {
		// Clearing loaded stops control events fired while the panel closes from writing to
		// GameData before the next load.
		loaded = false;
		if (GameData.GetCurrentScene() == GameScenes.MAINMENU) {
			if (isGfxChanged) {
				GameData.CURRENT_GFX_QUALITY = changedGfxQuality;
				string gfxQuality = string.Empty;
				switch (GameData.CURRENT_GFX_QUALITY) {
				case GFXQuality.LOW:
					// Quality levels 0, 1 and 2 correspond to LOW, NORMAL and HIGH.
					QualitySettings.SetQualityLevel (0);
					gfxQuality = "LOW";
					break;
				case GFXQuality.NORMAL:
					QualitySettings.SetQualityLevel (1);
					gfxQuality = "NORMAL";
					break;
				case GFXQuality.HIGH:
					QualitySettings.SetQualityLevel (2);
					gfxQuality = "HIGH";
					break;
				}
				
				isGfxChanged = false;
				
				// The displayed car is regenerated under the new quality level.
				selectCarMenuOps.changeCar();
				
				GameData.trackEvent("GFX QUALITY (" + gfxQuality, "CHANGED", string.Empty, 1L);
			}
			
			closeDialogObj.GetComponent<Animator>().SetBool( "isEnabled", false);
			GetComponent<Animator>().SetBool( "isEnabled", false);
			mainMenuObj.GetComponent<Animator>().SetBool( "isEnabled", true);
		}
		
		// Runs in every scene, so audio, metric and steering changes made outside the main menu
		// are still persisted.
		GameData.save ();
		
	}
	
	public void closeDialog() {
		if(GameData.GetCurrentScene() == GameScenes.MAINMENU) {
			closeDialogObj.GetComponent<Animator>().SetBool( "isEnabled", false);
		}
	}
	

}
