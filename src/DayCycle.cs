/*
 * Runs the in-game clock. currentTime counts scaled seconds, and a full game day lasts
 * secondsPerDay of them; the current date, the quarter of the day and today's midnight are derived
 * from it. Components schedule callbacks as daily, delayed or dated events. Each frame, every
 * event whose time has been reached is invoked with a context, then moved to the next day if
 * repeating or removed otherwise. Initialization runs lazily on Start or on the first scheduling
 * call, so events can be added before this component starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Attach to sun
/// </summary>
[AddComponentMenu("")] // Hide from component list since it shouldn't be added anywhere else.
public class DayCycle : MonoBehaviour
{
    public enum TimeOfDay
    {
        NIGHT = 0,
        MORNING,
        MIDDAY,
        EVENING
    }

    private bool initialized;

    [SerializeField, TweakableField, Range(30.0f, 1500f)]
    private float            secondsPerDay = 300.0f;
    [SerializeField, TweakableField]
    private string           sceneStartDate = "2007-06-03";

    private Light            sun;

    public DateTime          sceneStartDateTime { get; private set; }
    public float             currentTime { get; private set; } // In seconds
    /// <summary>
    /// Maps seconds to game minutes: at the default 300 seconds per day, one second is 1440 / 300 =
    /// 4.8 game minutes.
    /// </summary>
    public DateTime          currentDateTime { get { return sceneStartDateTime.AddMinutes(currentTime * 60f * 24f / secondsPerDay); } }
    public DateTime          today
    {
        get
        {
            DateTime current = currentDateTime;
            return new DateTime(current.Year, current.Month, current.Day);
        }
    }
    public TimeOfDay         timeOfDay { get; private set; }

    public List<DayCycleEvent> dailyEvents = new List<DayCycleEvent>();

    /// <summary>
    /// Set only in Start, so reads made before then get null.
    /// </summary>
    public static DayCycle   instance { get; private set; }

    void Start()
    {
        sun = GetComponentInChildren<Light>();

        if (!initialized)
        {
            Initialize();
            initialized = true;
        }

        instance = this;
    }

    void Initialize()
    {
        // Starts a quarter of the way through the day: 75 of 300 seconds is 6:00 on the start
        // date, which also makes timeOfDay MORNING.
        currentTime = (secondsPerDay / 4f);
        sceneStartDateTime = DateTime.Parse(sceneStartDate + " 00:00");

        // Establish contexts correctly.
        foreach (var dailyEvent in dailyEvents)
        {
            // The alias refers to the same event object, so this sets each serialized event's
            // first trigger to today at its configured hour and minute.
            var context = dailyEvent;
            context.time = today.AddHours(dailyEvent.timeOfDay.Hours).AddMinutes(dailyEvent.timeOfDay.Minutes);
        }
    }

    void Update()
    {
        currentTime += Time.deltaTime;

        // Jumps forward 130 seconds, which is 624 game minutes at the default day length.
        if (Input.GetKeyDown(KeyCode.A))
            currentTime += 130f;

        // The quarter of the current day; the clamp keeps the index within the enum.
        timeOfDay = (TimeOfDay)(int)Mathf.Clamp(((currentTime / secondsPerDay) % 1f) * 4f, 0, 3);

        // Invoke events for today.
        foreach (var dailyEvent in dailyEvents.FindAll(x => x.time.CompareTo(currentDateTime) <= 0))
        {
            // FindAll returns a separate list, which lets the loop remove fired events from
            // dailyEvents. minutesOff ignores the year: an event due at 05:00 checked at 06:10
            // gives |(0 * 24 - 1) * 60 - 10| = 70.
            DayCycleEvent.Context context = new DayCycleEvent.Context{
                currentDate = currentDateTime,
                scheduledDate = dailyEvent.time,
                minutesOff = Mathf.Abs(
                    ((dailyEvent.time.DayOfYear - currentDateTime.DayOfYear) * 24 +
                    (dailyEvent.time.Hour - currentDateTime.Hour)) * 60 +
                    (dailyEvent.time.Minute - currentDateTime.Minute))
            };

            dailyEvent.action(context);

            // Repeating events advance one day from their scheduled time, not from now, so an
            // event several days behind fires again on the following frames until it catches up.
            if (dailyEvent.repeating)
                dailyEvent.time = dailyEvent.time.AddDays(1);
            else
                dailyEvents.Remove(dailyEvent);
        }
    }

    /// <summary>
    /// Schedules an event to trigger for the current in-game date at the specified time of day.
    /// </summary>
    public void AddScheduledDailyEvent(Action<DayCycleEvent.Context> callback, TimeSpan timeOfDay)
    {
        if (!initialized)
        {
            Initialize();
            initialized = true;
        }

        DayCycleEvent newEvent = new DayCycleEvent(callback, timeOfDay, true);
        // Uses only hours and minutes; a time already past today fires on the next frame and then
        // moves to tomorrow.
        newEvent.time = today.AddHours(timeOfDay.Hours).AddMinutes(timeOfDay.Minutes);

        dailyEvents.Add(newEvent);
    }

    /// <summary>
    /// Schedules an event to trigger a certain time after the scene starts.
    /// </summary>
    public void AddDelayedEvent(Action<DayCycleEvent.Context> callback, TimeSpan inTime)
    {
        if (!initialized)
        {
            Initialize();
            initialized = true;
        }

        DayCycleEvent newEvent = new DayCycleEvent(callback, inTime, false);
        // Only the Hours and Minutes components are added, so any Days part of inTime is not
        // applied.
        newEvent.time = currentDateTime.AddHours(inTime.Hours).AddMinutes(inTime.Minutes);
        print((newEvent.time.Subtract(currentDateTime)).Hours + " hours left until delayed event triggers");

        dailyEvents.Add(newEvent);
    }

    /// <summary>
    /// Schedules an event to trigger on the specified date.
    /// </summary>
    public void AddDateEvent(Action<DayCycleEvent.Context> callback, DateTime date)
    {
        if (!initialized)
        {
            Initialize();
            initialized = true;
        }

        DayCycleEvent newEvent = new DayCycleEvent(callback, new TimeSpan(0, 0, 0), false);
        newEvent.time = date;

        dailyEvents.Add(newEvent);
    }

    void Reset()
    {
    }
}
