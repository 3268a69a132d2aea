/*
 * Names the bit values of a channel's flags as an int enum, with Normal as zero.
 */
namespace Telsalia.Interface.Users
{
	public enum BattleNetChannelFlags : int
	{
		Normal              = 0x0,
		Public              = 0x1,
		Moderated           = 0x2,
		Restricted          = 0x4,
		Silent              = 0x8,
		System              = 0x10,
		ProductSpecific     = 0x20,
		GloballyAccessible  = 0x1000,
		/// <summary>
		/// 0x80000000 exceeds int.MaxValue, so unchecked reinterprets it as the sign bit, which
		/// makes this member negative (int.MinValue).
		/// </summary>
		NotInChat           = unchecked((int)0x80000000),
	}
}
