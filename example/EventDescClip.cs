using UnityEngine;

// Scene data: the animation clip of the in-game event and objective texts (eventDesc, missionDesc) with its
// animation events. Idle, it tells EventDescControl the panel is ready for the next text; shown (Animator
// "isEnabled"), it plays for showTime seconds and then calls disableAnim, as the clip's last frame does.
public class EventDescClip : MonoBehaviour
{
	public float showTime = 1.5f;
	float shown;

	void Update()
	{
		if (!GetComponent<Animator>().GetBool("isEnabled"))
		{
			shown = 0;
			SendMessage("setEventTextReadyToShow");
			return;
		}
		shown += Time.deltaTime;
		if (shown >= showTime)
		{
			SendMessage("disableAnim");
		}
	}
}
