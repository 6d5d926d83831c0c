/// <summary>
/// A project's latest move; a new game shows Remain.
/// </summary>
public enum StatusType
{
    Rise,
    Remain,
    Fall
}
