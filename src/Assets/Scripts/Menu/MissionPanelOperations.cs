/*
 * Refreshes the three-row objectives panel from MissionControl.GameTaskList each time the panel is
 * enabled, and hides the banner ad; the level shown is currentLevel plus one.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionPanelOperations : MonoBehaviour {

	public Toggle task1Toggle;
	public Toggle task2Toggle;
	public Toggle task3Toggle;

	public Text titleText;
	public Text task1Text;
	public Text task2Text;
	public Text task3Text;

	void OnEnable()
	{
		titleText.text = "Current Objectives For Level " + (GameData.currentLevel + 1);
		GameData.CallAndroidMethodCurrentActivity ("showBannerAd", "0");

		int i = 0;

		foreach(MissionControl.GameTask task in MissionControl.GameTaskList)
		{
			string text = MissionControl.GetGameTaskText(task.type, task.val);

			// Only the first three tasks are shown, and unused rows keep their old text.
			switch(i)
			{
				case 0:
					task1Text.text = text;
					task1Toggle.isOn = task.isFinished;
					break;
				case 1:
					task2Text.text = text;
					task2Toggle.isOn = task.isFinished;
					break;
				case 2:
					task3Text.text = text;
					task3Toggle.isOn = task.isFinished;
					break;
			}

			i++;
		}
	}
}
