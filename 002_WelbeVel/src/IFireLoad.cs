/// <summary>
/// A weapon that reports whether it is firing; the IsFiring task reads it each tick.
/// </summary>
public interface IFireLoad
{
    bool IsFiring { get; }
}
