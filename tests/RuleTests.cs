// Rules the jobs rest on: day clock, economy, placement bounds, camera rail, notification feed, spawner.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// Each call to Engine.Frame advances one frame; the timing comments in this class work out to
    /// 30 frames per game-clock second, so one frame is 1/30 s.
    /// </summary>
    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame();
    }

    /// <summary>
    /// The RectTransform is added at creation so the Image and Text components put on these objects
    /// get UI geometry. Passing false to SetParent keeps local values instead of preserving the
    /// world pose.
    /// </summary>
    static GameObject Ui(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// The position is set after parenting, so the world position is exactly the one given,
    /// whatever transform the parent has.
    /// </summary>
    static GameObject At(string name, Transform parent, Vector3 position)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// Compares by distance, not by exact equality, because float rounding can make exact
    /// comparisons fail. The message shows both vectors when the check fails.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, expected + " != " + actual);
    }

    // A notification feed with its notice and speech bubble prefabs (assets).
    static SpeechBubbleManager Feed(Transform parent)
    {
        var feed = Ui("Feed", parent).AddComponent<SpeechBubbleManager>();
        using (Engine.Asset())
        {
            var notice = Ui("Notice", null);
            var info = notice.AddComponent<InformationInstance>();
            // The notice's own root RectTransform is used as its feed bubble. The popup curve is
            // linear from 0 to 1.
            Engine.SetField(info, "feedBubble", notice.GetComponent<RectTransform>());
            Engine.SetField(info, "popupCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
            foreach (string f in new[] { "notificationTypeImage", "contentContextImage" })
                Engine.SetField(info, f, Ui(f, notice.transform).AddComponent<Image>());
            foreach (string f in new[] { "header", "content" })
                Engine.SetField(info, f, Ui(f, notice.transform).AddComponent<Text>());
            var bubble = Ui("Bubble", null).AddComponent<SpeechBubbleInstance>();
            // Empty arrays give the bubble no author or content text fields to fill.
            Engine.SetField(bubble, "authorFields", new Text[0]);
            Engine.SetField(bubble, "contentBoxes", new Text[0]);
            Engine.SetField(bubble, "authorImage", Ui("author", bubble.transform).AddComponent<Image>());
            Engine.SetField(feed, "notificationPrefab", info);
            Engine.SetField(feed, "speechBubblePrefab", bubble);
        }
        return feed;
    }

    [Fact]
    public void DayCycleFiresEventsAtTheirGameTimeAndKeepsTheQuarterOfTheDay()
    {
        Support.Fresh();
        var day = new GameObject("sun").AddComponent<DayCycle>();
        // With 60 real seconds per game day, one real second is 24 game minutes.
        Engine.SetField(day, "secondsPerDay", 60f);
        var fired = new List<(string name, DayCycleEvent.Context c, DayCycle.TimeOfDay quarter)>();
        day.AddScheduledDailyEvent(c => fired.Add(("daily", c, day.timeOfDay)), new TimeSpan(7, 0, 0));
        // The delayed event comes due at d1+8.5h, so the clock must read d1+6h when the events are
        // added. The daily 07:00 event is due at d1+7h.
        day.AddDelayedEvent(c => fired.Add(("delayed", c, day.timeOfDay)), new TimeSpan(2, 30, 0));
        DateTime d1 = day.sceneStartDateTime;
        day.AddDateEvent(c => fired.Add(("date", c, day.timeOfDay)), d1.AddDays(1).AddHours(3));
        // From d1+6h to d1+32h is 1560 game minutes, or 1950 frames. The 5000-frame cap stops the
        // loop if the clock never gets there.
        int frames = 0;
        while (day.currentDateTime < d1.AddDays(1).AddHours(8) && frames++ < 5000) Engine.Frame();

        // The daily event fires once on each of the two days, while the delayed and date events
        // fire once each.
        Assert.Equal("daily delayed date daily", string.Join(" ", fired.Select(f => f.name)));
        var due = new[] { d1.AddHours(7), d1.AddHours(8.5), d1.AddDays(1).AddHours(3), d1.AddDays(1).AddHours(7) };
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(due[i], fired[i].c.scheduledDate);
            // One frame is 0.8 game minutes here.
            Assert.InRange((fired[i].c.currentDate - due[i]).TotalMinutes, 0, 0.81);
        }
        // The date event at 03:00 falls in the NIGHT quarter, and the loop ends at 08:00, which is
        // MORNING.
        Assert.Equal(DayCycle.TimeOfDay.NIGHT, fired[2].quarter);
        Assert.Equal(DayCycle.TimeOfDay.MORNING, day.timeOfDay);
        // Only the daily event is left in dailyEvents, and it has been moved on to 07:00 two days
        // after d1.
        var left = Assert.Single(day.dailyEvents);
        Assert.Equal(d1.AddDays(2).AddHours(7), left.time);
    }

    [Fact]
    public void EconomyStartsWithTheDaysExpensesFlushesTheNetAndCountsSales()
    {
        Support.Fresh();
        // OnPaintingSold reaches GameManager, which posts its notices on the UI feed.
        var ui = Ui("UI", null);
        var uiSystem = ui.AddComponent<UISystem>();
        // Every UISystem panel field is given an object, and speechManager gets a working feed, so
        // nothing on that path finds an unset reference.
        foreach (string f in new[] { "easel", "paintingInspector", "economyOverviewUI", "mainMenu", "gameMenu", "winPanel", "losePanel" })
            Engine.SetField(uiSystem, f, Ui(f, ui.transform));
        uiSystem.speechManager = Feed(ui.transform);
        new GameObject("GameManager").AddComponent<GameManager>();
        // The test relies on the Player component bringing a PlayerEconomy with it.
        var eco = new GameObject("Player").AddComponent<Player>().GetComponent<PlayerEconomy>();
        // One frame lets the components start, which loads the opening money and the day's
        // expenses.
        Engine.Frame();

        Assert.Equal(300, eco.money);
        // Together these expenses come to -40, so the flush leaves 300 - 40 = 260.
        Assert.Equal("Rent -23, Wine -11, Baguettes -6", string.Join(", ", eco.PlayerBudget.budgetItems["Other"].Select(i => i.name + " " + i.amount)));
        eco.FlushBalance();
        Assert.Equal(260, eco.money);
        Assert.Empty(eco.PlayerBudget.budgetItems);
        // The flush emptied the budget, so a second flush changes nothing.
        eco.FlushBalance();
        Assert.Equal(260, eco.money);

        // Transactions only go into the budget, and money stays at 260 until the next flush.
        eco.AddTransaction(50, "Paintings", "Dawn");
        eco.AddTransaction(70, "Paintings", "Dusk");
        eco.AddTransaction(-5, "Other", "Frame");
        // Only the "Paintings" entries count as sales: two of them, averaging (50 + 70) / 2 = 60.
        // The "Other" entry is not counted.
        Assert.Equal(2, eco.paintingsSold);
        Assert.Equal(60f, eco.averagePaintingPrice);
        Assert.Equal(260, eco.money);
        // The net is 50 + 70 - 5 = 115, so money becomes 260 + 115 = 375.
        eco.FlushBalance();
        Assert.Equal(375, eco.money);
    }

    [Fact]
    public void PlacementBoundsHoldPointsInsideAcrossEveryEdge()
    {
        Support.Fresh();
        // Corners counter-clockwise seen from above: InBounds and ConstrainToBounds agree on the inside.
        var box = new GameObject("bounds").AddComponent<PaintingPlacementBoundingBox>();
        // The corners make a 2 by 2 square centred on the box origin.
        foreach (var (x, z) in new[] { (-1, -1), (1, -1), (1, 1), (-1, 1) })
            At("corner", box.transform, new Vector3(x, 0, z));
        Engine.Frame();

        Assert.True(box.InBounds(new Vector3(0.5f, 0, -0.5f)));
        Assert.False(box.InBounds(new Vector3(0, 0, -1.5f)));
        Assert.False(box.InBounds(new Vector3(-1.5f, 0, 0)));
        Near(new Vector3(0.3f, 0, 0.2f), box.ConstrainToBounds(new Vector3(0.3f, 0, 0.2f)));
        Near(new Vector3(1, 0, 0), box.ConstrainToBounds(new Vector3(3, 0, 0)));
        // The expected point lies where the line from (-1, 0, 2) to the centre crosses the edge z
        // = 1, at x = -0.5. The nearest point on that edge would be (-1, 0, 1) instead.
        Near(new Vector3(-0.5f, 0, 1), box.ConstrainToBounds(new Vector3(-1, 0, 2)));
        Near(new Vector3(0, 0, -1), box.ConstrainToBounds(new Vector3(0, 0, -3)));
        // The edge closing the loop (last corner back to the first).
        Near(new Vector3(-1, 0, 0), box.ConstrainToBounds(new Vector3(-3, 0, 0)));
    }

    [Fact]
    public void RailRunsFromStartThroughNearerNodesToDestination()
    {
        Support.Fresh();
        var rail = new GameObject("rail").AddComponent<CameraTravelNodes>();
        // The nodes are deliberately out of order, and one of them, at x = -5, lies behind the
        // start.
        foreach (var p in new[] { new Vector3(5, 1, 0), new Vector3(-5, 0, 0), new Vector3(8, 1, 0), new Vector3(2, 1, 0) })
            At("node", rail.transform, p);
        // The expected path begins at the start and ends at the destination. In between come the
        // nodes ordered outward from the start, and the node behind the start is left out.
        Vector3[] points = rail.GetRailPoints(Vector3.zero, new Vector3(10, 0, 0));
        var expected = new[] { Vector3.zero, new Vector3(2, 1, 0), new Vector3(5, 1, 0), new Vector3(8, 1, 0), new Vector3(10, 0, 0) };
        Assert.Equal(expected.Length, points.Length);
        for (int i = 0; i < expected.Length; i++) Near(expected[i], points[i]);
    }

    [Fact]
    public void PanTakesTheRailPathLengthOverThreeTimesPanSpeed()
    {
        Support.Fresh();
        // Far from the origin: the time must not depend on where the rail stands.
        var rail = new GameObject("rail").AddComponent<CameraTravelNodes>();
        // The single node lies halfway, so the rail path runs 10 + 10 = 20 units.
        At("node", rail.transform, new Vector3(1010, 0, 0));
        var cam = At("cam", null, new Vector3(1000, 0, 0));
        cam.AddComponent<CameraWaver>();
        var controller = cam.AddComponent<CameraController>();
        Engine.SetField(controller, "panSpeed", 2f);
        Engine.SetField(controller, "panTravelCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
        Engine.Frame();
        var dest = new Vector3(1020, 0, 0);
        controller.PanTowards(dest, Quaternion.identity);
        // Path 20, panSpeed 2: 10 / 3 s, i.e. 100 frames.
        Frames(90);
        // With the linear travel curve, after 90 of 100 frames the camera is still about 2 units
        // short.
        Assert.True(Vector3.Distance(dest, cam.transform.position) > 0.5f);
        Frames(20);
        // After 110 frames the pan has had time to finish, so the camera sits at the destination.
        Near(dest, cam.transform.position, 0.1f);
    }

    [Fact]
    public void FeedStacksNewestAtZeroAndHandsItsInWorldToBubbles()
    {
        Support.Fresh();
        var feed = Feed(Ui("UI", null).transform);
        // Notices and bubbles share one stack, spaced 100 units apart, with the newest at 0.
        Engine.SetField(feed, "feedBubbleSpacing", 100f);
        var first = feed.CreateTimedNotification("a", "b", 5f, InformationInstance.NotificationType.Info, null);
        var bubble = feed.CreateTimedBubble("who", "hi", 5f, null);
        var last = feed.CreateTimedNotification("c", "d", 5f, InformationInstance.NotificationType.Warning, null);
        // A new bubble is not in world until a frame has passed.
        Assert.False(bubble.inWorld);
        Engine.Frame();
        // The earlier items are pushed down by one spacing for each newer item.
        Assert.Equal(new[] { -200f, -100f, 0f }, new[] { first.feedDisplayTargetY, bubble.feedDisplayTargetY, last.feedDisplayTargetY });
        Assert.True(bubble.inWorld);
        // The feed's inWorld flag is passed to its bubbles on the next frame.
        feed.inWorld = false;
        Engine.Frame();
        Assert.False(bubble.inWorld);
    }

    [Fact]
    public void SpawnerWaitsBetweenItsMinAndMaxInterval()
    {
        Support.Fresh();
        var go = new GameObject("GameManager");
        var spawner = go.AddComponent<AgentSpawner>();
        // At 30 s per day, one second is 48 game minutes. From 06:00, 09:00 comes after 3.75 s and
        // 19:00 after 16.25 s.
        Engine.SetField(go.GetComponent<DayCycle>(), "secondsPerDay", 30f);
        // The agent prefabs are made as assets, like the feed prefabs.
        using (Engine.Asset())
            Engine.SetField(go.GetComponent<AIAgentStorage>(), "agents", new List<GameObject> { new GameObject("CustomerA"), new GameObject("CustomerB") });
        Engine.SetField(spawner, "agentSpawnLocation", At("spawn", null, new Vector3(3, 0, 0)).transform);
        Engine.SetField(spawner, "minSpawnInterval", 1f);
        Engine.SetField(spawner, "maxSpawnInterval", 2f);
        Engine.SetField(spawner, "customerCapacity", 100);
        Engine.Frame();
        // The spawner creates this container in its first frame, and spawned agents become its
        // children.
        Transform container = Engine.LiveObjects().Single(g => g.name == "Agent Container").transform;
        // 09:00 comes after 3.75 s, 19:00 after 16.25 s; watch the spawns in between.
        var spawnTimes = new List<float>();
        // The 450 frames cover about 15 s, ending before 19:00.
        for (int i = 0; i < 15 * 30; i++)
        {
            int before = container.childCount;
            Engine.Frame();
            if (container.childCount > before) spawnTimes.Add(Time.time);
        }
        // The roughly 11 s between 09:00 and the end of the loop, with gaps of at most 2 s, leaves
        // room for at least 6 spawns.
        Assert.True(spawnTimes.Count >= 6, "spawns: " + spawnTimes.Count);
        for (int i = 1; i < spawnTimes.Count; i++)
            Assert.InRange(spawnTimes[i] - spawnTimes[i - 1], 0.99f, 2.04f);
        // Spawned agents appear at the spawn location's position.
        Near(new Vector3(3, 0, 0), container.GetChild(0).position);
    }
}
