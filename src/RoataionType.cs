/// <summary>
/// The ways RotateScript turns its object.
/// </summary>
public enum RoataionType
{
    JustRotation,
    RotateAndStop,
    SineRoation,
    RandomSpeed
}
