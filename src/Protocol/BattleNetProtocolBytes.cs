/*
 * Public byte codes 1 to 3 naming protocol kinds; no member is 0, so the type's default value has
 * no name.
 */
namespace Telsalia.Protocol
{
	public enum BattleNetProtocolBytes : byte
	{
		Game    = 0x01,
		Bnftp   = 0x02,
		Chat    = 0x03,
	}
}
