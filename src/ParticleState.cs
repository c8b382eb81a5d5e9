/// <summary>
/// Liberated is 0. Show lists state counts in this order.
/// </summary>
public enum ParticleState
{
    Liberated,
    Absorbed,
    Degraded,
    Eliminated
}
