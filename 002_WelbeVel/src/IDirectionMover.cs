/// <summary>
/// Something that moves itself along a direction, pulled by gravity, at a speed.
/// </summary>
public interface IDirectionMover
{
}
