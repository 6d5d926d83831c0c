/// <summary>
/// One project in the current game: its value, the shares held and this round's trading locks.
/// </summary>
public class ProjectData
{
    public string Name;
    public StatusType Status;
    public int Holding;
    public bool CanSell;
    public bool CanBuy;
    public int MaxValue;
    public int Value;
    public ProjectProperty ProjectProperty;
}
