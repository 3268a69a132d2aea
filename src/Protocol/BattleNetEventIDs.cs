/*
 * Short codes for chat event kinds. The enum has no access modifier, so it is internal to its
 * assembly.
 */
namespace Telsalia.Protocol
{
	enum BattleNetEventIDs : short
	{
		EID_SHOWUSER               = 1,
		EID_JOIN                   = 2,
		EID_LEAVE                  = 3,
		EID_WHISPER                = 4,
		EID_TALK                   = 5,
		EID_BROADCAST              = 6,
		EID_CHANNEL                = 7,
		/// <summary>
		/// No member has the value 8, and 11 and 12 are skipped as well, so casting those numbers
		/// gives unnamed values.
		/// </summary>
		EID_USERFLAGS              = 9,
		EID_WHISPERSENT            = 10,
		EID_CHANNELFULL            = 13,
		EID_CHANNELDOESNOTEXIST    = 14,
		EID_CHANNELRESTRICTED      = 15,
		EID_INFO                   = 18,
		EID_ERROR                  = 19,
		EID_EMOTE                  = 23,

		/// <summary>
		/// These two sit at 1000 and 1010, well apart from the 1 to 23 range above.
		/// </summary>
		EID_NULL                   = 1000,
		EID_NAME                   = 1010,
	}
}
