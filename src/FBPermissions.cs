/// <summary>
/// Facebook permission names, which FBAgent passes to its login requests.
/// </summary>
public class FBPermissions
{
    public const string email = "email";
    public const string public_profile = "public_profile";
    public const string user_friends = "user_friends";
	public const string publish_actions = "publish_actions";
}
