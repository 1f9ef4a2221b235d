/*
 * Fills a location menu from LocationData.spawnPoints: for each entry, an icon and title by game
 * type, and a difficulty label for the first LocationData.EVENT_COUNT entries. checkForNewEvent
 * reads a one-time PlayerPrefs index. If an index is set, it marks that spawn point as new and,
 * after a delay, pops it in at double scale. If not, it scrolls the list from the bottom to the
 * top. Update drives both animations frame by frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class locationMenuOperations:MonoBehaviour
{
    public Sprite raceIcon;
    public Sprite timeTrialIcon;
    public Sprite interceptorIcon;
    public Sprite freeRideIcon;

	/// <summary>
	/// titleTexts, icons and the spawnPoints arrays are read with the same index, so they are
	/// expected to line up entry for entry.
	/// </summary>
	public Text[] titleTexts;

	public Text[] diffTexts;

    public Image[] icons;

    public ScrollRect scrollRect;

    public GameObject[] spawnPoints;

    public GameObject[] newImage;

	// Use this for initialization
	void Start()
	{
        load();
	}

    /// <summary>
    /// Loops by titleTexts.Length, so icons and LocationData.spawnPoints must have at least that
    /// many entries. A game type not listed leaves that entry's icon and title unchanged.
    /// </summary>
    void load()
    {
        for (int i = 0; i < titleTexts.Length; i++)
        {
            switch (LocationData.spawnPoints[i].type)
            {
                case GameType.RACE:
                    icons[i].sprite = raceIcon;
                    titleTexts[i].text = "RACE";
                    break;
                case GameType.TIMETRIAL:
                    icons[i].sprite = timeTrialIcon;
                    titleTexts[i].text = "TIME TRIAL";
                    break;
                case GameType.INTERCEPTOR:
                    icons[i].sprite = interceptorIcon;
                    titleTexts[i].text = "INTERCEPTOR";
                    break;
                case GameType.FREE_RIDE:
                    icons[i].sprite = freeRideIcon;
                    titleTexts[i].text = "FREE RIDE";
                    break;
            }
            // Only the first LocationData.EVENT_COUNT entries get a difficulty label; later
            // entries keep whatever diffTexts holds.
            if(i<LocationData.EVENT_COUNT)
            switch (LocationData.spawnPoints[i].getDifficulty())
            {
                case GameDifficulty.EASY:
                    diffTexts[i].text = "easy";
                    break;
                case GameDifficulty.MEDIUM:
                    diffTexts[i].text = "medium";
                    break;
                case GameDifficulty.HARD:
                    diffTexts[i].text = "hard";
                    break;
            }
        }
    }

    /// <summary>
    /// Set by checkForNewEvent when there is no new event; Update then scrolls upward until it
    /// reaches the top.
    /// </summary>
    bool scrollToUp = false;

    GameObject updatedSp;
    Vector3 spOrgScale;
    bool animateSp;

    void Update()
    {
        if (scrollToUp)
        {
            // Moves 2 normalized units per second, so a scroll from the bottom (0) to the top
            // takes about half a second.
            scrollRect.normalizedPosition += (new Vector2(0, 2)) * Time.deltaTime;

            // Snaps exactly to 1 instead of overshooting past the top.
            if (scrollRect.normalizedPosition.y >= 0.99f)
            {
                scrollRect.normalizedPosition = new Vector2(0, 1);

                scrollToUp = false;
            }

        }


        if (animateSp)
        {
            // Eases the scale back from double size toward the scale saved in enableSpawnPoint,
            // and snaps it exactly once the x scale no longer exceeds the original.
            updatedSp.transform.localScale = Vector3.Lerp(updatedSp.transform.localScale, spOrgScale, 8 * Time.deltaTime);
            if (updatedSp.transform.localScale.x - spOrgScale.x <= 0)
            {
                updatedSp.transform.localScale = spOrgScale;
                animateSp = false;
            }
        }

    }

    /// <summary>
    /// Hides every "new" marker first, so at most one is shown.
    /// </summary>
    public void checkForNewEvent()
    {

        foreach(GameObject go in newImage)
        {
            go.SetActive(false);
        }


        // The index is cleared right after being read, so each update is highlighted only once; -1
        // means there is nothing new.
        int updatedSpIndex = PlayerPrefs.GetInt("UPDATED_SPAWN_INDEX", -1);

        PlayerPrefs.SetInt("UPDATED_SPAWN_INDEX", -1);
        PlayerPrefs.Save();
        if (updatedSpIndex == -1)
        {
            scrollRect.normalizedPosition = new Vector3(0, 0);

            scrollToUp = true;
            return;
        }

        // Hides the spawn point until enableSpawnPoint brings it back with the grow animation.
        spawnPoints[updatedSpIndex].SetActive(false);
        newImage[updatedSpIndex].SetActive(true);
        updatedSp = spawnPoints[updatedSpIndex];

        // For these indexes, the list jumps to its bottom position (y = 0) so the entry is in
        // view.
        if(updatedSpIndex == 1 || updatedSpIndex == 3 || updatedSpIndex == 4)
        {
            scrollRect.normalizedPosition = new Vector3(0, 0);

            
        }

       
        // Called by its method name, so renaming enableSpawnPoint would break the delayed call.
        Invoke("enableSpawnPoint", 0.5f);
    }

    /// <summary>
    /// Shows the updated spawn point at twice its scale and starts Update's shrink back to normal.
    /// </summary>
    public void enableSpawnPoint()
    {
        updatedSp.SetActive(true);
        // Records the scale at this moment as the target that Update shrinks back to.
        spOrgScale = updatedSp.transform.localScale;
        updatedSp.transform.localScale = spOrgScale * 2;
        animateSp = true;
    }
}
