/*
 * Turns a line of chat or console text into a scripted command call and sends the script's answer
 * back to where the text came from. ProcessCommand strips a trigger or form of address from the
 * text, splits the rest at semicolons, and matches the first word of a piece against the aliases
 * of the listed commands. It then checks the user's flags with CheckAccess and the arguments with
 * CheckSyntax, and calls the command's script function. Respond routes any returned value by the
 * CommandSource place. ProcessCommand calls itself again for trigger queries, double-slash console
 * text and cross-profile names.
 */
using System;
using System.Linq;
using Telsalia.Scripting;
using Telsalia.Interface.Users;
using Telsalia.Profiles;
using System.Windows.Forms;
using System.Xml.Serialization;
using Telsalia.Scripting.ScriptSupport;

namespace Telsalia.Interaction
{
    public static partial class CommandProcessor
    {
        /// <summary>
        /// Returns true once a command is found and the user passes CheckAccess, whether or not its
        /// syntax check passes. It returns false when commands are off, no trigger matches, no
        /// alias matches or access is denied. Example: "!ver" with the default triggers misses "!!"
        /// and matches "!", giving the command "ver".
        /// </summary>
        public static bool ProcessCommand(CommandSource source, string text)
        {
            if (ProfileControl.Global.GetSetting("Interaction", "CommandsEnabled").ToBoolean(true) == false)
                return false;
            string command = "";
            string[] args;
            // The bot's own name on the server, used below to recognise text addressed as "name: "
            // or "name, ".
            string username = frmProfile.GetForm(source.Profile.ProfileName).PacketThread.UniqueUsername;
            string profileTrigger = source.Profile.GetSetting("Commands", "Trigger").ToString("!");
            string globalTrigger = ProfileControl.Global.GetSetting("Interaction", "Trigger").ToString("!!");

            // Answer a trigger query using the profile's trigger
            if (text == "?trigger" && profileTrigger != "?")
            {
                // Example: with trigger "!" this runs "!trigger". The "?" check keeps it from
                // calling itself forever, since a "?" trigger would rebuild the same "?trigger"
                // text.
                return CommandProcessor.ProcessCommand(source, profileTrigger + "trigger");
            }


            // Check for double trigger commands
            if (source.Place == CommandSourcePlace.InBot || source.Place == CommandSourcePlace.InBotExternal)
            {
                if (text.StartsWith("//") && text.Length > 2 && text.Substring(2, 1) != "/") // 2+ chars, not ///, sent in BNET from REAL user or from dialog, so send as other user.
                {
                    // Example: "//say hi" is run again as "/say hi" from InBotExternal, so Respond
                    // queues its answer to the server instead of writing it in the bot's own
                    // window.
                    return CommandProcessor.ProcessCommand(new CommandSource(CommandSourcePlace.InBotExternal, source.User, source.Profile), text.Substring(1));
                }
                else if (text.StartsWith("/") && text.Length > 1 && text.Substring(1, 1) != "/") // 1+ chars, ignore //, so process.
                {
                    // Console text needs only one leading slash; "/" alone and text starting "//"
                    // that did not match above fall to the return below.
                    command = text.Substring(1);
                }
                else
                {
                    return false;
                }
            }
            else if (ProfileControl.Global.GetSetting("Interaction", "CommandsTriggerGlobal").ToBoolean(true) && text.StartsWith(globalTrigger))
            {
                // The global trigger is tried first, as the default "!!" starts with the default
                // profile trigger "!".
                command = text.Substring(globalTrigger.Length);
            }
            else if (ProfileControl.Global.GetSetting("Interaction", "CommandsTriggerProfile").ToBoolean(true) && text.StartsWith(profileTrigger, StringComparison.CurrentCultureIgnoreCase))
            {
                // The profile trigger is compared case-insensitively, while the global trigger
                // above is compared case-sensitively.
                command = text.Substring(profileTrigger.Length);
            }
            else if (ProfileControl.Global.GetSetting("Interaction", "CommandsTriggerUsername").ToBoolean(true) && (text.StartsWith(username + ": ", StringComparison.CurrentCultureIgnoreCase) || text.StartsWith(username + ", ", StringComparison.CurrentCultureIgnoreCase)))
            {
                // If the bot is addressed by its name:
                command = text.Substring(username.Length + 2);
            }
            else if (ProfileControl.Global.GetSetting("Interaction", "CommandsTriggerUsername").ToBoolean(true) && (text.StartsWith(source.Profile.ProfileName + ": ", StringComparison.CurrentCultureIgnoreCase) || text.StartsWith(source.Profile.ProfileName + ", ", StringComparison.CurrentCultureIgnoreCase)))
            {
                // If the bot is addressed by its profile name:
                command = text.Substring(source.Profile.ProfileName.Length + 2);
            }
            else if (ProfileControl.Global.GetSetting("Interaction", "CommandsTriggerOps").ToBoolean(true) && (text.StartsWith("ops, ", StringComparison.CurrentCultureIgnoreCase) || text.StartsWith("ops: ", StringComparison.CurrentCultureIgnoreCase)))
            {
                // If someone wants ops to do something:
                if (frmProfile.GetForm(source.Profile.ProfileName).Channel.You.HasOps)
                    command = text.Substring(5);
            }
            else if (ProfileControl.Global.GetSetting("Interaction", "CommandsTriggerBots").ToBoolean(true) && (text.StartsWith("bots, ", StringComparison.CurrentCultureIgnoreCase) || text.StartsWith("bots: ", StringComparison.CurrentCultureIgnoreCase)))
            {
                // If someone wants bots to do something:
                command = text.Substring(6);
            }
            else if (ProfileControl.Global.GetSetting("Interaction", "CommandsTriggerBots").ToBoolean(true) && (text.StartsWith("felbots, ", StringComparison.CurrentCultureIgnoreCase) || text.StartsWith("felbots: ", StringComparison.CurrentCultureIgnoreCase)))
            {
                // If someone wants Felbots to do something:
                command = text.Substring(9);
            }
            else if (ProfileControl.Global.GetSetting("Interaction", "CommandsTriggerlessWhisper").ToBoolean(false) && source.Place == CommandSourcePlace.Whisper)
            {
                // With the triggerless-whisper setting on, a whisper with no trigger is taken
                // whole as the command.
                command = text;
            }
            else
            {
                return false;
            }

            // Split at ;
            command = " " + command;
            // The space added above marks the first piece; a later piece is only run if a space
            // follows its semicolon. Example: "ver; say hi" gives " ver" and " say hi", both
            // handled, while "ver;say hi" gives " ver" and "say hi", and the second is skipped by
            // the check below. An empty command, as when an ops address is seen without ops,
            // becomes " ", which is too short to run.
            var cmds = command.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (string c in cmds)
            {
                command = c;

                if (command.Length >= 2 && command.StartsWith(" "))
                {
                    // Drops the marker space so the profile-name and alias checks see the piece
                    // itself.
                    command = command.Substring(1);
                    args = command.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    // A piece of spaces alone names no command.
                    if (args.Length == 0)
                        continue;

                    // See if its a cross-profile command
                    if (ProfileControl.Global.GetSetting("Interaction", "CommandsCrossProfile").ToBoolean(false))
                    {
                        // The target profile gets the piece as console text, so CheckAccess there
                        // grants it without a flag check.
                        foreach (Profile prof in ProfileControl.GetOpenProfiles)
                        {
                            // A piece that is exactly another open profile's name is handed to
                            // that profile as an in-bot "/name" command; there it names itself,
                            // so it is not handed on again.
                            if (command.Equals(prof.ProfileName, StringComparison.CurrentCultureIgnoreCase) && prof != source.Profile)
                            {
                                return CommandProcessor.ProcessCommand(new CommandSource(CommandSourcePlace.InBot, source.User, prof), "/" + command);
                            }
                        }
                    }

                    // Commands are tried in list order, and the first whose aliases include the
                    // lower-cased first word decides the result. A later piece of the split is
                    // reached only when no alias matched an earlier one.
                    foreach (XmlCommand cm in CommandControl.CommandList)
                    {
                        if (cm.Aliases.Contains(args[0].ToLower()))
                        {
                            if (CheckAccess(cm, source.User, source.Place))
                            {
                                // Run the command
                                string syntaxCheck = CheckSyntax(cm, ref args);
                                // CheckSyntax returns null when the arguments fit, otherwise a
                                // message shown to the user; it takes args by ref, so it may
                                // change them before the script sees them.
                                if (syntaxCheck == null)
                                {
                                    // Only a function that returns an object produces a reply,
                                    // sent through Respond as its ToString.
                                    ScriptFunctionReturn r = Program.MainForm.ScriptOutput.CallFunction(source, cm.ScriptToCall, cm.FunctionToCall, source, args);
                                    if (r.ReturnType == ScriptFunctionReturnType.ReturnsObject)
                                        Respond(source, r.ReturnValue.ToString());
                                }
                                else
                                {
                                    Respond(source, "Syntax error with command '" + args[0].ToLower() + "': " + syntaxCheck);
                                }
                                return true;
                            }
                            // Denied access ends the search, so no other command sharing the alias
                            // is tried.
                            return false;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Text from the bot's own console is always allowed. Otherwise the user's cumulative entry
        /// is read and its Has.Flags are compared with the command's required flags under the
        /// command's check type, with unlisted types treated as Or.
        /// </summary>
        private static bool CheckAccess(XmlCommand command, ChannelUser channelUser, CommandSourcePlace sourcePlace)
        {
            if (sourcePlace == CommandSourcePlace.InBot || sourcePlace == CommandSourcePlace.InBotExternal)
            {
                return true;
            }

            XmlEntry user = UserEntryControl.GetCumulativeEntry(channelUser);
            // A user with no cumulative entry is denied, whatever the command requires.
            if (user == null)
                return false;

            switch (command.Requires.Check)
            {
                default:
                // Or needs at least one listed flag, so an empty Requires list denies everyone.
                case XmlCmdCheckType.Or:
                    foreach (string f in command.Requires.Flags)
                    {
                        if (user.Has.Flags.Contains(f))
                            return true;
                    }
                    return false;

                // And needs every listed flag; an empty list allows anyone with an entry.
                case XmlCmdCheckType.And:
                    foreach (string f in command.Requires.Flags)
                    {
                        if (!user.Has.Flags.Contains(f))
                            return false;
                    }
                    return true;

                // Xor needs exactly one: with flags A and B required, a user holding both reaches
                // i = 2 and is denied.
                case XmlCmdCheckType.Xor:
                    int i = 0;
                    foreach (string f in command.Requires.Flags)
                    {
                        if (user.Has.Flags.Contains(f))
                            i++;
                    }
                    if (i == 1)
                        return true;
                    else
                        return false;

                // Not denies anyone who holds any listed flag.
                case XmlCmdCheckType.Not:
                    foreach (string f in command.Requires.Flags)
                    {
                        if (user.Has.Flags.Contains(f))
                            return false;
                    }
                    return true;
            }
        }

        /// <summary>
        /// Replies to where the command came from: the bot's own window for console text, otherwise
        /// the profile's outgoing queue. Places not listed in the switch get no reply.
        /// </summary>
        private static void Respond(CommandSource source, string text)
        {
            string pre = "";
            // For the D2DV and D2XP client codes, whispers put "*" before the user's name.
            if (frmProfile.GetForm(source.Profile.ProfileName).PacketThread.Client.Equals("D2DV")
                || frmProfile.GetForm(source.Profile.ProfileName).PacketThread.Client.Equals("D2XP"))
                pre = "*";
            switch (source.Place)
            {
                case CommandSourcePlace.InBot:
                    frmProfile.GetForm(source.Profile.ProfileName).RichTextBox.AddTextNodes(Telsalia.Interface.Conversations.FCSControl.GetTextNode(Telsalia.Interface.Conversations.FCSObjects.Chatroom_Information_Command, text));
                    break;
                case CommandSourcePlace.Channel:
                    // Channel replies go to the whole channel unless the whisper-response setting
                    // is on.
                    if
                        (ProfileControl.Global.GetSetting(
                            "Interaction", "CommandsWhisperResponse").ToBoolean(false))
                        frmProfile.GetForm(source.Profile.ProfileName).PacketThread.AddQueue("/w " + pre + source.User.RealUsername + " " + text);
                    else
                        frmProfile.GetForm(source.Profile.ProfileName).PacketThread.AddQueue(text);
                    break;
                case CommandSourcePlace.InBotExternal:
                    // Text that came from the console as "//..." is answered as plain chat on the
                    // server.
                    frmProfile.GetForm(source.Profile.ProfileName).PacketThread.AddQueue(text);
                    break;
                case CommandSourcePlace.Emote:
                    frmProfile.GetForm(source.Profile.ProfileName).PacketThread.AddQueue("/me " + text);
                    break;
                case CommandSourcePlace.Whisper:
                    frmProfile.GetForm(source.Profile.ProfileName).PacketThread.AddQueue("/w " + pre + source.User.RealUsername + " " + text);
                    break;
            }
        }
    }

    /// <summary>
    /// Holds where a command came from, which user sent it and which profile received it; the three
    /// values are set once in the constructor and only read afterwards.
    /// </summary>
    public class CommandSource
    {
        private CommandSourcePlace m_Place;
        private ChannelUser m_User;
        private Profile m_Profile;

        public CommandSourcePlace Place
        {
            get { return m_Place; }
        }

        public ChannelUser User
        {
            get { return m_User; }
        }

        public Profile Profile
        {
            get { return m_Profile; }
        }

        public CommandSource(CommandSourcePlace place, ChannelUser user, Profile profile)
        {
            m_Place = place;
            m_User = user;
            m_Profile = profile;
        }
    }
}
