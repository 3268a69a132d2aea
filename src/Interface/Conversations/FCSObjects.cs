/*
 * Gives explicit numbers 0 to 40 to named items in two families, Chatroom from 1 to 24 and
 * Userlists from 25 to 40, with None as 0.
 */
using System.Windows.Forms;

namespace Telsalia.Interface.Conversations
{
	public enum FCSObjects
	{
		/// <summary>
		/// None is 0, the value a new FCSObjects variable holds by default.
		/// </summary>
		None = 0,

		Chatroom_Text = 1,

		Chatroom_Bot_Try = 2,
		Chatroom_Bot_Success = 3,
		Chatroom_Bot_Fail = 4,

		Chatroom_Information_Info = 5,
		Chatroom_Information_Error = 6,

		Chatroom_Information_Username = 7,
		Chatroom_Information_Status = 8,
		Chatroom_Information_Clan = 9,
		Chatroom_Information_Command = 10,

		Chatroom_Timestamp = 11,

		Chatroom_Talk_WhisperedFromText = 12,
		Chatroom_Talk_WhisperedToText = 13,
		Chatroom_Talk_EmotedText = 14,
		Chatroom_Talk_NormalText = 15,
		Chatroom_Talk_UserName = 16,
		Chatroom_Talk_EmotedName = 17,
		Chatroom_Talk_WhisperedFromName = 18,
		Chatroom_Talk_WhisperedToName = 19,
		Chatroom_Talk_OperatorName = 20,
		Chatroom_Talk_RepresentativeName = 21,
		Chatroom_Talk_InvisibleName = 22,
		Chatroom_Talk_YourName = 23,
		Chatroom_Talk_WatchedName = 24,

		Userlists_Channel_Operator = 25,
		Userlists_Channel_Representative = 26,
		Userlists_Channel_Invisible = 27,
		Userlists_Channel_Squelched = 28,
		Userlists_Channel_You = 29,
		Userlists_Channel_Watched = 30,
		Userlists_Channel_Idle = 31,

		Userlists_Friend_Online = 32,
		Userlists_Friend_Offline = 33,
		Userlists_Friend_Mutual = 34,

		Userlists_Clan_Online = 35,
		Userlists_Clan_Offline = 36,
		Userlists_Clan_You = 37,

		Userlists_Header = 38,
		Userlists_Item = 39,

		/// <summary>
		/// Holds 40, the next number after Userlists_Item, so it sits apart from the other
		/// Userlists_Channel values, 25 to 31.
		/// </summary>
		Userlists_Channel_Normal = 40
	}
}
