/*
 * Internal byte codes 0 to 2 for request kinds, with the first as the default.
 */
namespace Telsalia.Protocol
{
	enum BattleNetWardenRequests : byte
	{
		WID_CONFIRMCURRENT	= 0x00,
		WID_CURRENTMODULE	= 0x01,
		WID_VERIFYCHAT		= 0x02,
	}
}
