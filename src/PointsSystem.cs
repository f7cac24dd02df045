/*
 * Keeps the run's distance, coins, high score and badges along with their UI texts, reachable
 * through the static S set in Awake. Once startMakeLevelReference sets timer, distance grows at
 * DistancePointsSpeed per second, and when it passes Level × 800 LevelSystem.S.NextLevel is
 * called. Coin gains go to coinsReal while the displayed count climbs toward it.
 * SavePLayerTotalPoints stores totals and the high score in PlayerPrefs, reports the score and
 * shows the lost panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PointsSystem : MonoBehaviour
{
    public static PointsSystem S;
    public GameObject LostPanel;
    public GameObject BadgeEffect;

    [Header("Points")]
    public int ComboPoints;
    public int doublePoints;
    public int TotalPoints;
    public float DistancePointsSpeed;

    [Header("Badge Text")]
    public int reachToBadge = 0;
    public int Badge = 0;
    public string pointsType = "+";
    
    [Header("Other Text")]
    public float Distance;
    public float HighScore;
    public Text PlyaerTotalPoints_Text;
    public Text DistanceText;
    public Text HightScore_Text;
    public Text badgeText;
    /// <summary>
    /// coinsVisible is the displayed count that lags behind coinsReal, the true total.
    /// </summary>
    int coinsVisible;
    int coinsReal;

    public ServerConnection ServerConnection;

    public List<PopUpPoints> comboPoints_Go = new List<PopUpPoints>();
    public List<PopUpPoints> doublePoints_Go = new List<PopUpPoints>();

    public bool timer = false;

    /// <summary>
    /// Pool positions, advanced by RenleniaCustom.NextToIndex before each pop-up is used.
    /// </summary>
    int comboPointsIndex;
    int doublePointsIndex;

    private void Awake()
    {
        HightScore_Text.gameObject.SetActive(true);
        DistanceText.gameObject.SetActive(true);
        reachToBadge = 0;
        DistancePointsSpeed = 10;
        S = this;
        ComboPoints = 0;
        doublePoints = 0;
    }
    void Start()
    {        
        // Both counters start from the saved total, so the display does not count up on load.
        coinsReal = coinsVisible = PlayerPrefs.GetInt("Player_totalPoints", 0);
        HighScore = PlayerPrefs.GetFloat("HighScore", HighScore);
        Badge = PlayerPrefs.GetInt("badge", Badge);
        
        badgeText.text = Badge.ToString();

        HightScore_Text.text = HighScore.ToString("F0");
        PlyaerTotalPoints_Text.gameObject.SetActive(true);
        PlyaerTotalPoints_Text.text = coinsReal.ToString();

        timer = false;
        // Distance resumes at the start of the current level: level 3 gives 1600, and a level of 0
        // gives -800, which is clamped to 0.
        Distance = (LevelSystem.S.Level - 1) * 800;
        if(Distance < 0)
        {
            Distance = 0;
        }
        DistanceText.text = Distance.ToString("F0");
    }
    void Update()
    {
        if (timer == true)
        {
            Distance += DistancePointsSpeed * Time.deltaTime;
            DistanceText.text = Distance.ToString("F0");
        }

        //When the distance is over the level limit, it starts a new level
        if (Distance > LevelSystem.S.Level * 800)
        {
            LevelSystem.S.NextLevel();
        }

        //Update all the points
        if (coinsReal > coinsVisible)
        {
            // Climbs one coin per frame, so a gain of 10 takes ten frames to show; a drop is shown
            // at once.
            coinsVisible++;
            PlyaerTotalPoints_Text.text = coinsVisible.ToString();
        }
        else if (coinsReal < coinsVisible)
        {
            coinsVisible = coinsReal;
            PlyaerTotalPoints_Text.text = coinsVisible.ToString();
        }
    }

    public void updatePoints()
    {
        // Takes the next pop-up from the pool, adds ComboPoints to the real total and shows e.g.
        // "+5" with the default pointsType.
        comboPointsIndex = RenleniaCustom.NextToIndex(comboPoints_Go, comboPointsIndex);
            coinsReal += ComboPoints;
            comboPoints_Go[comboPointsIndex].StartAnimation(pointsType+ComboPoints.ToString());
    }
    public void updateDoublePoints()
    {
        doublePointsIndex = RenleniaCustom.NextToIndex(doublePoints_Go, doublePointsIndex);
            coinsReal += doublePoints;
            doublePoints_Go[doublePointsIndex].StartAnimation(pointsType + doublePoints.ToString());
    }
    public void badgeCollector()
    {
        // Ten reaches award a badge, counted, saved and shown; the counter resets and 10 coins are
        // added one second later.
        if (reachToBadge >= 10)
        {
            Badge++;
            PlayerPrefs.SetInt("badge", Badge);
            badgeText.text = Badge.ToString();
            AudioManager.PlaySound("badge");
            BadgeEffect.SetActive(true);
            reachToBadge = 0;
            // Invoke looks up AddBadgeCoins by name, so this string must match the method name.
            Invoke("AddBadgeCoins", 1.0f);
        }

    }
    void AddBadgeCoins() { coinsReal += 10; }

    public void SavePLayerTotalPoints()
    {
        PlayerPrefs.SetInt("Player_totalPoints", coinsReal);

        // Coins are saved on every call, but the high score only ever rises.
        if (Distance > HighScore)
        {
            HighScore = Distance;
            PlayerPrefs.SetFloat("HighScore", HighScore);
        }
        // Distance is truncated for the leaderboard and server event, e.g. 1599.8 is reported as
        // 1599.
        SocialManager.ReportScore((int)Distance);

        ServerConnection.SubmitEvent(new Messages.TrackScore { score = (int)Distance });

        LostPanel.SetActive(true);
    }

    public void startMakeLevelReference()
    {
        timer = true;
        S.HightScore_Text.gameObject.SetActive(false);
        DistanceText.gameObject.SetActive(true);
    }
}
