using System.Collections.Generic;

/// <summary>
/// The texts and effects of the game's events, and the notices of the project achievements.
/// </summary>
public class GameEvent
{
    public List<EventEntry> VisitEvent;
    public List<EventEntry> LotteryEvent;

    public EventEntry TikTokEvent;
    public EventEntry RedPeopleEvent;
    public EventEntry VirtualStreamer;
    public EventEntry MaskKnight;
    public EventEntry EarthDefend;

    public EventEntry ProfitEvent;
    public EventEntry BigRiseEvent;
    public EventEntry BigFallEvent;

    public string 羡慕不来;
    public string 第一型号;
    public string 宅男之敌;
    public string 最强机师;
}

/// <summary>
/// One event: its text, its chance in 0 to 1, and what it gives (credit, money, or a ratio of the
/// project's value).
/// </summary>
public class EventEntry
{
    public string Content;
    public float Chance;
    public int Credit;
    public int Income;
    public float Ratio;
}
