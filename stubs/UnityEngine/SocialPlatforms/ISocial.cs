// Engine stand-in (not Unity): UnityEngine.SocialPlatforms interfaces that social SDK stand-ins implement
// (IUserProfile, ILocalUser).
namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		IUserProfile[] friends { get; }
	}
}
