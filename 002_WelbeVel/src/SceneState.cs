/// <summary>
/// Scene kinds, with None at 0 as the default for an unset value.
/// </summary>
public enum SceneState
{
    None,
    Hub,
    MissionMap,
    Endless,
    FortDefence,
    Gameplay,
    Custom
}
