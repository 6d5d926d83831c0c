using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's settings asset, loaded from Resources/ProjectConfig.
/// </summary>
public class ProjectConfig : ScriptableObject
{
    public int InitialCredit;
    public List<ProjectProperty> ProjectProperties;
    public GameEvent GameEvent;
}
