/*
 * Fills a three-row objectives dialog from MissionControl.GameTaskList, then opens it through its
 * Animator; the title shows currentLevel plus one.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionDialogControl : MonoBehaviour 
{
	public Text titleText;
	public Text text1;
	public Text text2;
	public Text text3;

	public Toggle toggle1;
	public Toggle toggle2;
	public Toggle toggle3;

	public void load()
	{
		int i = 0;
		
		titleText.text = "Current Objectives For Level " + (GameData.currentLevel + 1);
		
		foreach(MissionControl.GameTask task in MissionControl.GameTaskList)
		{
			string text = MissionControl.GetGameTaskText(task.type, task.val);
			
			// Tasks beyond the third are skipped, and rows without a task keep their previous
			// text.
			switch(i)
			{
				case 0:
					text1.text = text;
					toggle1.isOn = task.isFinished;
					break;
				case 1:
					text2.text = text;
					toggle2.isOn = task.isFinished;
					break;
				case 2:
					text3.text = text;
					toggle3.isOn = task.isFinished;
					break;
			}
			
			i++;
		}

		gameObject.GetComponent<Animator> ().SetBool ("isEnabled", true);
	}
}
