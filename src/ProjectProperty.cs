/// <summary>
/// A project's settings: ranges are [min, max], Chance is the rise, remain and fall share in
/// whole tenths, and the event chances lie in 0 to 1.
/// </summary>
public class ProjectProperty
{
    public string Name;
    public float[] InitialValue;
    public int MaxValue;
    public float[] Chance;
    public float[] Amplitude;
    public float SpecialChance;
    public float DividendChance;
    public float BigRiseChance;
    public float BigFallChance;
}
