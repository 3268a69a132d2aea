/*
 * Int codes for a character's sex; the default value 0 reads as Unknown.
 */
namespace Telsalia.Interface.Users
{
	public enum Diablo2CharacterSex : int
	{
		Unknown = 0,
		Male    = 1,
		Female  = 2,
	}
}
