/// <summary>
/// Names three choices, matching the Visit, Sleep and Lottery buttons.
/// </summary>
public enum OptionType
{
    Visit,
    Sleep,
    Lottery
}
