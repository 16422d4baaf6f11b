/// <summary>
/// Lists four ability charge modes: power, position, arc and circle.
/// </summary>
public enum AbilityChargeMode
{
    Power,
    Position,
    Arc,
    Circle
}
