using System;
using UnityEngine;

// Kiip reward moments through the Android activity. When Kiip has no reward to show, the game gives its own
// (OnKiipFailed). Sits on "StaticGameControl", which receives the Android side's answer (onKiipFailed).
public class KiipHelper : MonoBehaviour
{
	public static event Action OnKiipFailed = null;

	public static void saveMoment(string momentId)
	{
		GameData.CallAndroidMethodCurrentActivity("saveMoment", momentId);
	}

	// the Android side's answer: no Kiip reward for momentId
	void onKiipFailed(string momentId)
	{
		if (OnKiipFailed != null)
		{
			OnKiipFailed();
		}
	}
}
