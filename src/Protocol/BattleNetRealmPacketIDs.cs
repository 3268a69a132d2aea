/*
 * Internal byte IDs for realm messages; the values are sparse, so bytes between them have no name.
 */
namespace Telsalia.Protocol
{
	enum BattleNetRealmPacketIDs : byte
	{
        MCP_STARTUP     = 0x01,
        MCP_CHARCREATE  = 0x02,
        MCP_CHARLOGON   = 0x07,
        MCP_CHARDELETE  = 0x0A,
        MCP_CHARLIST2   = 0x19,
	}
}
