/*
 * Reads and writes chat conversation logs as XML through XmlControl, wrapping each conversation in
 * a versioned root. Saving names one file per profile and start day, can merge an existing file's
 * lines in front of the new ones, then writes the whole root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using Telsalia.IO;


namespace Telsalia.Interface.Conversations
{
    public static class ConversationControl
    {
        public static XmlConversation GetConversation(string filePath)
        {
            XmlControl<XmlConversationRoot> control = new XmlControl<XmlConversationRoot>(filePath);

            return control.Document.Conversation;
        }

        public static XmlConversation SaveConversation(XmlConversation conversation, bool ignoreOld)
        {
            XmlConversationRoot root = new XmlConversationRoot();
            root.Version = 1.0;
            root.Conversation = conversation;

            string profileName = root.Conversation.ProfileName;
            string date = root.Conversation.Started.ToString("yyyy-MM-dd");
            // Only the start day goes into the name, so every save of a conversation that began on
            // the same day targets the same file.
            string file = Program.ApplicationFolder + @"\Logs\" + profileName + @"\" + date + ".fbf";

            // With ignoreOld true, or when no file exists yet, the save replaces whatever that
            // file holds.
            if (!ignoreOld && File.Exists(file))
            {
                XmlConversation oldConversation = GetConversation(file);

                if (oldConversation != null)
                    root.Conversation.Lines.InsertRange(0, oldConversation.Lines);
            }

            SaveConversation(new XmlControl<XmlConversationRoot>(file)
            {
                Document = root
            });

            // Returns the caller's own conversation object, including any lines merged from the
            // file.
            return root.Conversation;
        }

        public static void SaveConversation(XmlControl<XmlConversationRoot> control)
        {
            control.Save();
        }
    }
}
