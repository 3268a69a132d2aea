using System;
using System.Windows.Forms;

using Telsalia.IO;
using System.Drawing;
using Telsalia.Profiles;

namespace Telsalia.Interface.Conversations
{
	/// <summary>
	/// All settings start from null font family and black background; only the colour, font style
	/// and template vary between entries.
	/// </summary>
	public static class FCSControl
	{
		/// <summary>
		/// Returns the hard coded default setting for a given FCSObject
		/// </summary>
		/// <param name="key">The FCSObject to get the default of</param>
		/// <returns>The default setting</returns>
		public static FCSSetting GetDefaultSetting(FCSObjects key)
		{
			switch (key)
			{
				// Chatroom messages
				case FCSObjects.Chatroom_Text: return new FCSSetting(null, FontStyle.Regular, Color.White, Color.Black, FCSStyle.Default, "%t");
				// The timestamp template wraps the time in brackets and ends with a space so the
				// message text follows it directly.
				case FCSObjects.Chatroom_Timestamp: return new FCSSetting(null, FontStyle.Regular, Color.White, Color.Black, FCSStyle.Default, "[%t] ");
				// Bot displays
				case FCSObjects.Chatroom_Bot_Try: return new FCSSetting(null, FontStyle.Regular, Color.Yellow, Color.Black, FCSStyle.Default, "%t");
				case FCSObjects.Chatroom_Bot_Success: return new FCSSetting(null, FontStyle.Regular, Color.GreenYellow, Color.Black, FCSStyle.Default, "%t");
				case FCSObjects.Chatroom_Bot_Fail: return new FCSSetting(null, FontStyle.Regular, Color.Red, Color.Black, FCSStyle.Default, "%t");
				// Chatroom Information
				case FCSObjects.Chatroom_Information_Info: return new FCSSetting(null, FontStyle.Regular, Color.DeepSkyBlue, Color.Black, FCSStyle.Default, "%t");
				case FCSObjects.Chatroom_Information_Error: return new FCSSetting(null, FontStyle.Regular, Color.Red, Color.Black, FCSStyle.Default, "%t");
				case FCSObjects.Chatroom_Information_Username: return new FCSSetting(null, FontStyle.Regular, Color.Yellow, Color.Black, FCSStyle.Default, "%t");
				case FCSObjects.Chatroom_Information_Status: return new FCSSetting(null, FontStyle.Regular, Color.White, Color.Black, FCSStyle.Default, "%t");
				case FCSObjects.Chatroom_Information_Clan: return new FCSSetting(null, FontStyle.Regular, Color.Cyan, Color.Black, FCSStyle.Default, "%t");
				case FCSObjects.Chatroom_Information_Command: return new FCSSetting(null, FontStyle.Regular, Color.SeaGreen, Color.Black, FCSStyle.Default, "%t");
				// Chatroom Talk
				case FCSObjects.Chatroom_Talk_NormalText: return new FCSSetting(null, FontStyle.Regular, Color.White, Color.Black, FCSStyle.Default, "%t");
				case FCSObjects.Chatroom_Talk_EmotedText: return new FCSSetting(null, FontStyle.Regular, Color.LightGray, Color.Black, FCSStyle.Default, "%t");
				case FCSObjects.Chatroom_Talk_WhisperedFromText: return new FCSSetting(null, FontStyle.Regular, Color.Gray, Color.Black, FCSStyle.Default, "%t");
				case FCSObjects.Chatroom_Talk_WhisperedToText: return new FCSSetting(null, FontStyle.Regular, Color.Gray, Color.Black, FCSStyle.Default, "%t");
				// Name templates carry their own trailing space, so the talk text templates need
				// none; "%t" is replaced by the name.
				case FCSObjects.Chatroom_Talk_UserName: return new FCSSetting(null, FontStyle.Regular, Color.Yellow, Color.Black, FCSStyle.Default, "<%t> ");
				case FCSObjects.Chatroom_Talk_OperatorName: return new FCSSetting(null, FontStyle.Regular, Color.Gold, Color.Black, FCSStyle.Default, "<%t> ");
				case FCSObjects.Chatroom_Talk_RepresentativeName: return new FCSSetting(null, FontStyle.Regular, Color.RoyalBlue, Color.Black, FCSStyle.Default, "<%t> ");
				case FCSObjects.Chatroom_Talk_EmotedName: return new FCSSetting(null, FontStyle.Regular, Color.Silver, Color.Black, FCSStyle.Default, "%t ");
				case FCSObjects.Chatroom_Talk_WhisperedFromName: return new FCSSetting(null, FontStyle.Regular, Color.Silver, Color.Black, FCSStyle.Default, "%t whispers: ");
				case FCSObjects.Chatroom_Talk_WhisperedToName: return new FCSSetting(null, FontStyle.Regular, Color.Silver, Color.Black, FCSStyle.Default, "You whisper to %t: ");
				case FCSObjects.Chatroom_Talk_InvisibleName: return new FCSSetting(null, FontStyle.Regular, Color.LightGray, Color.Black, FCSStyle.Default, "<%t (Invisible)> ");
				case FCSObjects.Chatroom_Talk_YourName: return new FCSSetting(null, FontStyle.Regular, Color.LightBlue, Color.Black, FCSStyle.Default, "<%t> ");
				// Color.Empty leaves the colour unset so this style changes only weight, letting
				// the base colour for the user show through.
				case FCSObjects.Chatroom_Talk_WatchedName: return new FCSSetting(null, FontStyle.Bold, Color.Empty, Color.Black, FCSStyle.Default, "<%t> ");
				// Userlist headers
				case FCSObjects.Userlists_Header: return new FCSSetting(null, FontStyle.Bold, Color.White, Color.Blue, FCSStyle.Default, " - %t - ");
				// Generic userlist item display
				case FCSObjects.Userlists_Item: return new FCSSetting(null, FontStyle.Regular, Color.GreenYellow, Color.Black, FCSStyle.Default, "%t");
				// Userlist channel
				case FCSObjects.Userlists_Channel_Normal: return new FCSSetting(null, FontStyle.Regular, Color.White, Color.Black, FCSStyle.Default, "%t");
				case FCSObjects.Userlists_Channel_Operator: return new FCSSetting(null, FontStyle.Regular, Color.Gold, Color.Black, FCSStyle.Default, "%t");
				case FCSObjects.Userlists_Channel_Representative: return new FCSSetting(null, FontStyle.Regular, Color.RoyalBlue, Color.Black, FCSStyle.Default, "%t");
				case FCSObjects.Userlists_Channel_Invisible: return new FCSSetting(null, FontStyle.Regular, Color.Gray, Color.Black, FCSStyle.Default, "%t");
				case FCSObjects.Userlists_Channel_Squelched: return new FCSSetting(null, FontStyle.Regular, Color.DarkRed, Color.Black, FCSStyle.Default, "%t");
				// Bold with an empty colour marks the local user by weight alone and keeps
				// whichever colour the list otherwise gives.
				case FCSObjects.Userlists_Channel_You: return new FCSSetting(null, FontStyle.Bold, Color.Empty, Color.Black, FCSStyle.Default, "%t");
				case FCSObjects.Userlists_Channel_Watched: return new FCSSetting(null, FontStyle.Underline, Color.Empty, Color.Black, FCSStyle.Default, "%t");
				case FCSObjects.Userlists_Channel_Idle: return new FCSSetting(null, FontStyle.Italic, Color.Empty, Color.Black, FCSStyle.Default, "%t");
				// Userlist friends
				case FCSObjects.Userlists_Friend_Online: return new FCSSetting(null, FontStyle.Regular, Color.White, Color.Black, FCSStyle.Default, "%t");
				case FCSObjects.Userlists_Friend_Offline: return new FCSSetting(null, FontStyle.Regular, Color.Gray, Color.Black, FCSStyle.Default, "%t");
				case FCSObjects.Userlists_Friend_Mutual: return new FCSSetting(null, FontStyle.Bold, Color.Empty, Color.Black, FCSStyle.Default, "%t");
				// Userlist clan
				case FCSObjects.Userlists_Clan_Online: return new FCSSetting(null, FontStyle.Regular, Color.White, Color.Black, FCSStyle.Default, "%t");
				case FCSObjects.Userlists_Clan_Offline: return new FCSSetting(null, FontStyle.Regular, Color.Gray, Color.Black, FCSStyle.Default, "%t");
				case FCSObjects.Userlists_Clan_You: return new FCSSetting(null, FontStyle.Regular, Color.Empty, Color.Black, FCSStyle.Default, "%t");
				// None and any member without a case return null, which GetFromFCSSetting cannot
				// use as defaultStyle for Default styles.
				default: return null;
			}
		}

		/// <summary>
		/// Returns the hard coded default setting for a given FCSObject
		/// </summary>
		/// <param name="key">The FCSObject to get the default of</param>
		/// <returns>The default setting</returns>
		public static FCSSetting GetDefaultSetting(string key)
		{
			// Matching is exact and case sensitive; a name that matches no member falls through to
			// None and yields null.
			return GetDefaultSetting(FCSObjectFromString(key));
		}

		/// <summary>
		/// Returns the current style setting, defaulting to the current defined profile, or the hard coded default
		///  if that style does not exist.
		/// </summary>
		/// <param name="key">The style to retrieve</param>
		/// <returns>The current style setting</returns>
		public static FCSSetting GetCurrentSetting(FCSObjects key)
		{
			// The stored value is looked up under the enum name in the FontColorStyle group, so
			// renaming an FCSObjects member orphans any saved choice for it.
			return Telsalia.Profiles.ProfileControl.Global.GetSetting("FontColorStyle", key.ToString()).ToFCSSetting(GetDefaultSetting(key));
		}

		/// <summary>
		/// Finds the FCSObject whose name matches the given string, or None if no value matches.
		/// </summary>
		/// <param name="key">The string representation of the key to retrieve</param>
		/// <returns>The matching FCSObject, or None</returns>
		private static FCSObjects FCSObjectFromString(string key)
		{
			// Go through all enum values
			foreach (FCSObjects val in Enum.GetValues(typeof(FCSObjects)))
			{
				// Check if the string representation of the current value matches the input
				if (val.ToString() == key) return val;
			}
			// None has no case in GetDefaultSetting, so an unknown name ends in a null default
			// rather than an exception.
			return FCSObjects.None;
		}

		/// <summary>
		/// Turns text into a formatted node for key, for example "bob" under Chatroom_Talk_UserName
		/// becomes "&lt;bob&gt; " with the default template.
		/// </summary>
		public static TextNode GetTextNode(FCSObjects key, string text)
		{
			// The default is passed separately because a Default style reads its template from the
			// hard coded setting, not from the saved one. The node is stored by its style number, as
			// named styles are, so that a redraw takes the style as it is then.
			TextNode node = GetFromFCSSetting(GetCurrentSetting(key), GetDefaultSetting(key), text);
			if (node != null)
				node.SetStyle(key, text);
			return node;
		}

		public static TextNode GetFromFCSSetting(FCSSetting setting, FCSSetting defaultStyle, string text)
		{
			// setting must not be null; its StyleType alone decides between hiding, the default
			// template and the custom template.
			switch (setting.StyleType)
			{
				// Hidden lines produce no node at all, so callers of GetTextNode and
				// GetFromFCSSetting must accept a null result.
				case FCSStyle.Hidden: return null;
				case FCSStyle.Default:
				// Default and any unknown style both take the hard coded template, so a saved
				// setting cannot change the wording without also choosing Custom. defaultStyle
				// must not be null here, or this throws.
				default: text = defaultStyle.StyleCustom.Replace("%t", text); break;
				case FCSStyle.Custom: text = setting.StyleCustom.Replace("%t", text); break;
			}
			FontFamily ff;
			Font f = null;
			if (setting.FontFamily != null)
			{
				ff = new FontFamily(setting.FontFamily);
				f = new Font(ff, Control.DefaultFont.Size, setting.FontStyle);
			}
			// A custom family takes the style with the default size; without one, a non-Regular
			// style builds the font from Control.DefaultFont. A Regular style with no family
			// leaves f null.
			if (f == null && setting.FontStyle != FontStyle.Regular) f = new Font(Control.DefaultFont, setting.FontStyle);

			// With no font change the node is built without a font, so display falls back to
			// whatever the target control already uses.
			if (f != null)
				return new TextNode(f, setting.ColorFore, text);
			else
				return new TextNode(setting.ColorFore, text);
		}
	}
}
