using UnityEngine;

// Facebook sharing through the Android activity. Sits on "StaticGameControl" (with GooglePlusHelper, VungleHelper
// and KiipHelper, the receivers of the Android side's answers); keeps that object across scenes, one of it.
public class FacebookHelper : MonoBehaviour
{
	static FacebookHelper kept = null;

	void Awake()
	{
		if (kept != null && kept != this)
		{
			Destroy(gameObject);
			return;
		}
		kept = this;
		DontDestroyOnLoad(gameObject);
	}

	// posts the score of the finished game to the player's feed
	public void ScoreFeed(int score)
	{
		GameData.CallAndroidMethodCurrentActivity("scoreFeed", score.ToString());
	}
}
