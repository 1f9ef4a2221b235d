/*
 * Main-menu handlers for leaderboards, achievements and multiplayer, each of which needs a social
 * login. When the player is not signed in, each handler records its target in socialRedirect and
 * starts a login. The first-login event then opens that target and resets socialRedirect to -1.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class MainMenuPanelControl : MonoBehaviour
{

    /// <summary>
    /// Values: -1 means none, 0 leaderboards, 1 achievements, and 2 car selection for multiplayer.
    /// </summary>
    int socialRedirect = -1;

    public MainMenuPanelControl()
    {
    }

    // Subscribe to events
    void OnEnable()
    {
        GooglePlusHelper.OnFirstLogin += onFirstLoginCallback;

        // One-shot flag: it is cleared before scheduling so re-enabling the menu does not log in
        // again; the login runs after 1 second via Invoke.
        if(GameData.googleLogin)
        {
            GameData.googleLogin = false;
            Invoke("loginToGooglePlus", 1f);
        }
    }

    // Unsubscribe to events - important!
    void OnDisable()
    {
        // Unsubscribing keeps the static event from calling back into a disabled panel.
        GooglePlusHelper.OnFirstLogin -= onFirstLoginCallback;
    }

    private void onFirstLoginCallback(bool isShow)
    {
        if (socialRedirect == 0)
        {
            PlayGameServices.showLeaderboards();
        }
        else if (socialRedirect == 1)
        {
            PlayGameServices.showAchievements();
        }
        else if (socialRedirect == 2)
        {
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<MenuManager>().showSelectCarMenu(gameObject);
        }
        socialRedirect = -1;
    }

    public void showLeaderboards()
    {
        if (GameData.isSocialEnabled)
        {
            PlayGameServices.showLeaderboards();
        }
        else
        {
            socialRedirect = 0;
            GooglePlusHelper.Login();
        }
    }

    public void loginToGooglePlus()
    {
        GooglePlusHelper.Login();
    }

    public void showAchievements()
    {
        if (GameData.isSocialEnabled)
        {
            PlayGameServices.showAchievements();
        }
        else
        {
            socialRedirect = 1;
            GooglePlusHelper.Login();
        }
    }

    public void startMultiplayer()
    {
        if (GameData.isSocialEnabled)
        {
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<MenuManager>().showSelectCarMenu(gameObject);
        }
        else
        {
            socialRedirect = 2;
            GooglePlusHelper.Login();
        }
    }
}
