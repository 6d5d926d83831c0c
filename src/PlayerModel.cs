using System.Collections.Generic;

/// <summary>
/// The player's state in one game; the achievement flags, AchieveCredit and HighestRecord are the
/// lasting part of the saved record.
/// </summary>
public class PlayerModel
{
    public int Money;
    public int Credit;
    public int Bonus;
    public int AchieveCredit;
    public int HighestRecord;
    public int Loan;
    public int Interest;
    public int ReturnTime;
    public int Round;
    public List<ProjectData> ProjectData = new List<ProjectData>();

    public bool 步入财富;
    public bool 百万富翁;
    public bool 千万富翁;
    public bool 亿万富翁;
    public bool 失去理智;
    public bool 天降横财;
    public bool 羡慕不来;
    public bool 宅男之敌;
    public bool 第一型号;
    public bool 最强机师;

    // Set once the achievement's notice is queued in this game.
    public bool 当前羡慕不来;
    public bool 当前宅男之敌;
    public bool 当前第一型号;
    public bool 当前最强机师;

    public ProjectData GetProject(string name)
    {
        return ProjectData.Find(p => p.Name == name);
    }
}
