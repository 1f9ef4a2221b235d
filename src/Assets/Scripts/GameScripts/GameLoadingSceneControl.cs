using UnityEngine;

// GameLoadingScene: the loading screen between the menu and the game; loads TARGET_SCENE.
public class GameLoadingSceneControl : MonoBehaviour
{
	public static GameScenes TARGET_SCENE = GameScenes.MAINMENU;

	void Start()
	{
		Application.LoadLevel((int)TARGET_SCENE);
	}
}
