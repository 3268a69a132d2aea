/*
 * Names the bits of a user's flags as an int enum. Each nonzero member is a single bit, so one
 * value can carry several flags, and each is tested with bitwise AND.
 */
namespace Telsalia.Interface.Users
{
	public enum BattleNetUserFlags : int
	{
		Normal                     = 0x00,
		BlizzardRepresentative     = 0x01,
		ChannelOperator            = 0x02,
		Speaker                    = 0x04,
		BattleNetAdmin             = 0x08,
		UDPPlug                    = 0x10,
		Squelched                  = 0x20,
		SpecialGuest               = 0x40,
		/// <summary>
		/// 0x80 has no member, so a set 0x80 bit has no name when an int is cast to this type.
		/// </summary>
		BeepEnabled                = 0x100,
		PGLPlayer                  = 0x200,
		PGLOfficial                = 0x400,
		KBKPlayer                  = 0x800,
		WCGOfficial                = 0x1000,
		KBKSingles                 = 0x2000,
		/// <summary>
		/// The bits jump from 0x2000 to 0x10000, and 0x4000 and 0x8000 have no member.
		/// </summary>
		KBKBeginner                = 0x10000,
		KBKWhite1                  = 0x20000,
		GFOfficial                 = 0x100000,
		GFPlayer                   = 0x200000,
		WCGPlayer                  = 0x2000000,
	}
}
