/*
 * Internal byte IDs for the messages of a second protocol, mostly from 0x00 to 0x10, with no
 * members at 0x0c, 0x0e or 0x0f.
 */
namespace Telsalia.Protocol
{
	enum BotNetPacketIDs : byte
	{
        PACKET_IDLE                 = 0x00,
        PACKET_LOGON                = 0x01,
        PACKET_STATSUPDATE          = 0x02,          
        PACKET_DATABASE             = 0x03,
        PACKET_MESSAGE              = 0x04,
        PACKET_CYCLE                = 0x05,
        PACKET_USERINFO             = 0x06,
        PACKET_USERLOGGINGOFF       = 0x07,
		/// <summary>
		/// Shares 0x07 with PACKET_USERLOGGINGOFF, so both names stand for one value: a switch
		/// cannot list both as case labels, and formatting 7 yields only one of the names.
		/// </summary>
		PACKET_BROADCASTMESSAGE		= 0x07,
        PACKET_COMMAND              = 0x08,
        PACKET_CHANGEDBPASSWORD     = 0x09,
        PACKET_BOTNETVERSION        = 0x0a,
        PACKET_BOTNETCHAT           = 0x0b,
        PACKET_ACCOUNT              = 0x0d,
        PACKET_CHATDROPOPTIONS      = 0x10,
	}
}
