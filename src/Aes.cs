/// <summary>
/// Request encryption types. The game names no key or cipher: bodies travel as plain JSON.
/// </summary>
public static class Aes
{
	public enum Type
	{
		Default,
	}
}
