/*
 * Declares three enums: check modes for commands, entry kinds with grouped explicit numbers, and
 * the places a command comes from.
 */
using Telsalia.Interface.Users;
using System.Text.RegularExpressions;

namespace Telsalia.Interaction
{
	public enum XmlCmdCheckType
	{
		Or,
		And,
		Xor,
		Not
	}

	public enum XmlEntryType : int
	{
		Cumulative = 0,
		Group = 2,
		User = 1,

		Client = 11,
		Phrase = 12,
		GameStat = 13,

		Wc3Clan = 21,
		Wc3ClanRank = 22,
	}

	public enum CommandSourcePlace 
	{
		InBot = 1,
		InBotExternal = 2,
		Channel = 3,
		Emote = 4,
		Whisper = 5,
		Event = 6
	}
}
