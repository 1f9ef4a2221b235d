using System;
using UnityEngine;

// Vungle video ads through the Android activity: a watched video earns VIDEO_REWARD credit.
// Sits on "StaticGameControl", which receives the Android side's answer (onVideoWatched).
public class VungleHelper : MonoBehaviour
{
	public const int VIDEO_REWARD = 500;

	public static event Action OnVideoWatched = null;

	public static bool isAdAvailable()
	{
		return GameData.CallAndroidMethodCurrentActivity("isVideoAvailable", string.Empty) == 1;
	}

	public static void playAd()
	{
		GameData.CallAndroidMethodCurrentActivity("playVideoAd", string.Empty);
	}

	// the Android side's answer: the video was watched to its end
	void onVideoWatched(string param)
	{
		GameData.addCredit(VIDEO_REWARD);
		PlayerPrefs.Save();

		if (OnVideoWatched != null)
		{
			OnVideoWatched();
		}
	}
}
