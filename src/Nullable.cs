/// <summary>
/// Base of plain data classes that callers test like engine objects: true when set, false when null.
/// </summary>
public class Nullable
{
	public static implicit operator bool(Nullable o)
	{
		return !ReferenceEquals(o, null);
	}
}
