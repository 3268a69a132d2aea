/*
 * Clan ranks rise from 0 to 4 in order, so ranks can be compared numerically.
 */
namespace Telsalia.Interface.Users
{
	public enum BattleNetClanRanks : byte
	{
		PeonProbation  = 0,
		Peon           = 1,
		Grunt          = 2,
		Shaman         = 3,
		Chieftain      = 4,
		/// <summary>
		/// 255, the largest byte, lies outside that range and marks no membership.
		/// </summary>
		NotInClan      = 255,
	}
}
