// Stand-in for Unity's UnityEngine.SocialPlatforms: the game only imports the namespace; the score range it names.
namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope
	{
		Today = 0,
		Week = 1,
		AllTime = 2
	}
}
