/// <summary>
/// Base status effect whose settable TimeLeft starts at the given time.
/// </summary>
public abstract class StatusEffect
{
    public StatusEffect(float time)
    {
        TimeLeft = time;
    }
    public float TimeLeft { get; set; }
}
