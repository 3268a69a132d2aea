/*
 * Two byte values that give whether a clan member is offline or online.
 */
namespace Telsalia.Interface.Users
{
	public enum BattleNetClanStatuses : byte
	{
		Offline = 0,
		Online  = 1,
	}
}
