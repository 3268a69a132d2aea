/*
 * Bits for a character's mode within one byte; there is no zero member, so a value of 0 has no
 * name.
 */
namespace Telsalia.Interface.Users
{
	public enum Diablo2CharacterMode : byte
	{
		Hardcore	= 0x4,
		Dead		= 0x8,
		Expansion	= 0x20,
	}
}
