/// <summary>
/// An achievement of the platform's game service.
/// </summary>
public class Achievement : Entity
{
}
