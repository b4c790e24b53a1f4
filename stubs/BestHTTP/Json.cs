// Stands in for the BestHTTP library's JSON namespace, which the game imports (BirthdayPopup) but calls nothing in.
namespace BestHTTP.JSON
{
	internal static class Json
	{
	}
}
