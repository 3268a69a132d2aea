/*
 * Names the protocol's one-byte message IDs, grouped by purpose and internal to the assembly.
 * Casting any received byte to this type succeeds, including bytes that have no member.
 * Enum.IsDefined tells a listed ID from an unlisted one before a switch on these names.
 */
namespace Telsalia.Protocol
{
	enum BattleNetPacketIDs : byte
	{
		/// <summary>
		/// Zero is SID_NULL, which is also the value of an unset field of this type.
		/// </summary>
		SID_NULL                    = 0x00,
		SID_CLIENTID                = 0x05,
		SID_STARTVERSIONING         = 0x06,
		SID_REPORTVERSION           = 0x07,
		SID_ENTERCHAT               = 0x0A,
		SID_GETCHANNELLIST          = 0x0B,
		SID_JOINCHANNEL             = 0x0C,
		SID_CHATCOMMAND             = 0x0E,
		SID_CHATEVENT               = 0x0F,
		SID_LEAVECHAT               = 0x10,
		SID_LOCALEINFO              = 0x12,
		SID_FLOODDETECTED           = 0x13,
		SID_UDPPINGRESONSE          = 0x14,
		SID_MESSAGEBOX              = 0x19,
		SID_LOGONCHALLENGEEX        = 0x1D,
		SID_CLIENTID2               = 0x1E,
		SID_PING                    = 0x25,
		SID_LOGONCHALLENGE          = 0x28,
		SID_LOGONRESPONSE           = 0x29,
		SID_CDKEY                   = 0x30,
		SID_CHANGEPASSWORD          = 0x31,
		SID_CDKEY2                  = 0x36,
		SID_LOGONRESPONSE2          = 0x3A,
		SID_CREATEACCOUNT2          = 0x3D,
		SID_LOGONREALMEX            = 0x3E,
		SID_QUERYREALMS2            = 0x40,
		SID_NETGAMEPORT             = 0x45,
		SID_NEWS_INFO               = 0x46,
		/// <summary>
		/// 0x50 through 0x58 form one unbroken run of SID_AUTH_ messages.
		/// </summary>
		SID_AUTH_INFO               = 0x50,
		SID_AUTH_CHECK              = 0x51,
		SID_AUTH_ACCOUNTCREATE      = 0x52,
		SID_AUTH_ACCOUNTLOGON       = 0x53,
		SID_AUTH_ACCOUNTLOGONPROOF  = 0x54,
		SID_AUTH_ACCOUNTCHANGE      = 0x55,
		SID_AUTH_ACCOUNTCHANGEPROOF = 0x56,
		SID_AUTH_ACCOUNTUPGRADE     = 0x57,
		SID_AUTH_ACCOUNTUPGRADEPROOF= 0x58,
		SID_SETEMAIL                = 0x59,
		SID_SWITCHPRODUCT           = 0x5C,
		SID_WARDEN                  = 0x5E,

		/// <summary>
		/// SID_GAMEPLAYERSEARCH is the only member between 0x5E and 0x65.
		/// </summary>
		SID_GAMEPLAYERSEARCH        = 0x60,
		
		/// <summary>
		/// 0x65 to 0x69 hold the friends messages, after the gap at 0x61 to 0x64.
		/// </summary>
		SID_FRIENDSLIST             = 0x65,
		SID_FRIENDSUPDATE           = 0x66,
		SID_FRIENDSADD              = 0x67,
		SID_FRIENDSREMOVE           = 0x68,
		SID_FRIENDSPOSITION         = 0x69,
		/// <summary>
		/// Clan messages run from 0x70 to 0x82, and no member sits at 0x80.
		/// </summary>
		SID_CLANFINDCANDIDATES      = 0x70,
		SID_CLANINVITEMULTIPLE      = 0x71,
		SID_CLANCREATIONINVITATION  = 0x72,
		SID_CLANDISBAND             = 0x73,
		SID_CLANMAKECHIEFTAIN       = 0x74,
		SID_CLANINFO                = 0x75,
		SID_CLANQUITNOTIFY          = 0x76,
		SID_CLANINVITATION          = 0x77,
		SID_CLANREMOVEMEMBER        = 0x78,
		SID_CLANINVITATIONRESPONSE  = 0x79,
		SID_CLANRANKCHANGE          = 0x7A,
		SID_CLANSETMOTD             = 0x7B,
		SID_CLANMOTD                = 0x7C,
		SID_CLANMEMBERLIST          = 0x7D,
		SID_CLANMEMBERREMOVED       = 0x7E,
		SID_CLANMEMBERSTATUSCHANGE  = 0x7F,
		SID_CLANMEMBERRANKCHANGE    = 0x81,
		SID_CLANMEMBERINFORMATION   = 0x82,
	}
}
