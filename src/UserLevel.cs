/// <summary>
/// An empty Entity: it passes null to its base constructor, and Init and Update ignore their data.
/// </summary>
public class UserLevel : Entity
{
    public UserLevel() : base(null)
    {

    }

    public override void Init(JSONObject data)
    {

    }

    public override void Update(JSONObject data)
    {

    }
}
