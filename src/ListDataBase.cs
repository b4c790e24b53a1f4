/// <summary>
/// One row of data shown by a list view.
/// </summary>
public class ListDataBase : Nullable
{
}
