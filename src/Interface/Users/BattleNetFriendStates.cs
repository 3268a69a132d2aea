/*
 * Mutual, Away and DoNotDisturb are separate bits, so one byte can hold several of them, and
 * Normal means none is set.
 */
namespace Telsalia.Interface.Users
{
	public enum BattleNetFriendStates : byte
	{
		Normal         = 0,
		Mutual         = 1,
		Away           = 2,
		DoNotDisturb   = 4,
	}
}
