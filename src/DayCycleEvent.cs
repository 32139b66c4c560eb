using System;

/// <summary>
/// An action DayCycle fires at a game time; a repeating one moves on a day after each run.
/// </summary>
public class DayCycleEvent
{
    public Action<Context> action;
    public TimeSpan        timeOfDay;   // Time of day it was scheduled for (or the delay it was made with)
    public bool            repeating;
    public DateTime        time;        // Next game time it fires at

    public DayCycleEvent(Action<Context> action, TimeSpan timeOfDay, bool repeating)
    {
        this.action = action;
        this.timeOfDay = timeOfDay;
        this.repeating = repeating;
    }

    /// <summary>
    /// What the action is told when it fires: now, when it was due, and how many minutes apart.
    /// </summary>
    public class Context
    {
        public DateTime currentDate;
        public DateTime scheduledDate;
        public int      minutesOff;
    }
}
