/*
 * Sequential byte codes 0 to 5 for where a friend is; each is one state rather than a combinable
 * bit.
 */
namespace Telsalia.Interface.Users
{
	public enum BattleNetFriendLocations : byte
	{
		Offline         = 0,
		NotInChat       = 1,
		InChannel       = 2,
		InPublicGame    = 3,
		InPrivateGame   = 4,
		InPrivateGame2  = 5,
	}
}
