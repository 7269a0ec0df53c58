/// <summary>
/// Something a Hit can damage; Hit returns whether the hit counted.
/// </summary>
public interface CanHit
{
    bool Hit(Hit h);
}
