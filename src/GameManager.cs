/*
 * Holds the global game flow. On Start it registers itself as inst and asks DayCycle for an
 * introductory notification one game hour later. Escape toggles a pause that freezes time and
 * shows the game menu. Win and Lose report end-of-game stats to Unity Analytics, show their panel,
 * set the UI's locked flag and freeze time. OnPaintingSold shows progress notifications at chosen
 * sale counts and calls Win once the player's fame exceeds 20.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

/// <summary>
/// Manages important game values and states.
/// </summary>
[AddComponentMenu("Scripts/Character/Game Manager")]
[RequireComponent(typeof(AIAgentStorage))]
[RequireComponent(typeof(AgentSpawner))]
[RequireComponent(typeof(DayCycle))]
public class GameManager : MonoBehaviour
{
    public static GameManager inst { get; private set; }

    public bool paused { get; private set; }

    [SerializeField]
    private Sprite victoryProgressSprite;
    /// <summary>
    /// Saved by Pause and put back by Unpause, so the screen returns to the panels shown before the
    /// menu opened.
    /// </summary>
    private UISystem.Panel prevPanelStates;
    private float prevTimeScale;

    void Start()
    {
        inst = this;
        // Needs DayCycle.instance to be set already; at the default 300 seconds per day, one game
        // hour is 12.5 seconds of scaled time.
        DayCycle.instance.AddDelayedEvent(ShowIntroductoryNotification, new System.TimeSpan(1, 0, 0));
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (paused) Unpause();
            else Pause();
        }
    }

    public void Pause()
    {
        // Saves the current scale first so Unpause can put it back.
        prevTimeScale = Time.timeScale;
        Time.timeScale = 0f;
        prevPanelStates = UISystem.instance.panelStates;
        UISystem.instance.SetPanelsToShow(UISystem.Panel.GAME_MENU);
        // paused is flipped rather than set, so Pause and Unpause must alternate, as the Escape
        // handler makes them.
        paused = !paused;
    }

    public void Unpause()
    {
        // Restores the time scale that ran before the pause (sleep speed, or frozen after the game ended).
        Time.timeScale = prevTimeScale;
        UISystem.instance.SetPanelsToShow(prevPanelStates);
        paused = !paused;
    }

    public void Lose()
    {
        // Only containers currently holding a painting count toward the unsold figures.
        PaintingContainer[] occupiedContainers = FindObjectsOfType<PaintingContainer>().Where(v => v.painting != null).ToArray();

        // Prints the sold average plus the summed unsold prices spread over both unsold and sold
        // paintings: an average of 10, unsold prices 30 and 50 and 6 sold gives 10 + 80 / 8 = 20.
        print(Player.inst.economy.averagePaintingPrice + ((float)occupiedContainers.Sum(x => x.painting.score.price) / (occupiedContainers.Length + Player.inst.economy.paintingsSold)));

        // Propagate stats to Unity Analytics.
        string eventName = "gameOver";
        // daysSurvived counts whole days from the start date's midnight to today's midnight;
        // unsoldPaintingAvgPricing adds the sold average to the mean price of paintings still held
        // in containers.
        Dictionary<string, object> eventProperties = new Dictionary<string, object> {
            { "daysSurvived", (DayCycle.instance.today - DayCycle.instance.sceneStartDateTime).Days },
            { "victory", false },
            { "soldPaintingAvgPricing", Player.inst.economy.averagePaintingPrice },
            { "unsoldPaintingAvgPricing", Player.inst.economy.averagePaintingPrice + ((float)occupiedContainers.Sum(x => x.painting.score.price) / occupiedContainers.Length) }
        };
        Analytics.CustomEvent(eventName, eventProperties);

        UISystem.instance.SetPanelsToShow(UISystem.Panel.LOSE_PANEL);
        UISystem.instance.locked = true;
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Same reporting as Lose, but with victory true and the win panel, and the printed figure
    /// divides by the number of occupied containers only.
    /// </summary>
    public void Win()
    {
        PaintingContainer[] occupiedContainers = FindObjectsOfType<PaintingContainer>().Where(v => v.painting != null).ToArray();
        print(Player.inst.economy.averagePaintingPrice + ((float)occupiedContainers.Sum(x => x.painting.score.price) / occupiedContainers.Length));

        // Propagate stats to Unity Analytics.
        string eventName = "gameOver";
        Dictionary<string, object> eventProperties = new Dictionary<string, object> {
            { "daysSurvived", (DayCycle.instance.today - DayCycle.instance.sceneStartDateTime).Days },
            { "victory", true },
            { "soldPaintingAvgPricing", Player.inst.economy.averagePaintingPrice },
            { "unsoldPaintingAvgPricing", Player.inst.economy.averagePaintingPrice + ((float)occupiedContainers.Sum(x => x.painting.score.price) / occupiedContainers.Length) }
        };
        Analytics.CustomEvent(eventName, eventProperties);

        UISystem.instance.SetPanelsToShow(UISystem.Panel.WIN_PANEL);
        UISystem.instance.locked = true;
        Time.timeScale = 0f;
    }

    void ShowIntroductoryNotification(DayCycleEvent.Context context)
    {
        var notification = UISystem.instance.speechManager.CreateTimedNotification(
                "Introduction",
                "Sell 20 paintings to win.",
                13f,
                InformationInstance.NotificationType.Info,
                victoryProgressSprite
            );
        notification.StartCoroutine(notification.PlaySequence());
    }

    // Called by a painting container script when the player has sold a painting.
    void OnPaintingSold()
    {
        // Only the listed sale counts show a notification. Counts 1 to 5 and 17 to 19 get a
        // generic n/20 message for 6 seconds, 10 and 15 get their own text for 9 and 12 seconds,
        // and any other count shows nothing.
        switch (Player.inst.economy.paintingsSold)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 17:
            case 18:
            case 19:
                string title = "Progress";
                string desc = string.Empty + Player.inst.economy.paintingsSold + "/20 paintings sold.";
                var notification = UISystem.instance.speechManager.CreateTimedNotification(
                        title,
                        desc,
                        6f,
                        InformationInstance.NotificationType.Info,
                        victoryProgressSprite
                    );
                notification.StartCoroutine(notification.PlaySequence()); break;
            case 10:
                var notification10 = UISystem.instance.speechManager.CreateTimedNotification(
                        "Progress",
                        "10 paintings sold. Keep going!",
                        9f,
                        InformationInstance.NotificationType.Info,
                        victoryProgressSprite
                    );
                notification10.StartCoroutine(notification10.PlaySequence()); break;
            case 15:
                var notification15 = UISystem.instance.speechManager.CreateTimedNotification(
                        "Progress",
                        "15 paintings sold. Almost there!",
                        12f,
                        InformationInstance.NotificationType.Info,
                        victoryProgressSprite
                    );
                notification15.StartCoroutine(notification15.PlaySequence()); break;
        }

        // Win is decided by the player's fame, checked after every sale whatever its count.
        if (Player.inst.fame > 20)
            inst.Win();
    }
}
