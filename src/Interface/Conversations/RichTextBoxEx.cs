/*
 * Shows a profile's chat as coloured, timestamped lines and keeps each added line in an
 * XmlConversation log, saved through ConversationControl whenever a line is added. Initialize must
 * run before text is added, as it creates the log. AddTextNodes draws on the UI thread through
 * Invoke and then records the line. The RefreshText overloads clear the box and redraw from the
 * log, rebuilding each node from its stored style. A change of date starts a new log, and typing
 * in the box drives an in-line search shown in a small floating box, with Tab and Shift+Tab moving
 * between matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Telsalia.Interface.Conversations;
using Telsalia.IO;
using System.Media;
using Telsalia.Profiles;

namespace Telsalia.Interface.Conversations
{
    public class RichTextBoxEx : RichTextBox
    {
        /// <summary>
        /// The log being written; replaced on each SaveConversation call by the conversation it
        /// returns.
        /// </summary>
        private XmlConversation m_Conversation;

        private delegate void RtbeDelegate();
        private delegate void MouseEventDelegate(object sender, MouseEventArgs e);

        /// <summary>
        /// Current search text; null means no search is active, which the Tab, Shift+Tab and
        /// Backspace handling tests.
        /// </summary>
        private string m_Search;
        /// <summary>
        /// Floating box showing the search text, added to this control's Parent; it exists only
        /// while a search is active.
        /// </summary>
        private TextBox m_txtSearch;
        /// <summary>
        /// Date of the last timestamp drawn; starting at yesterday makes the first line added get a
        /// full date stamp.
        /// </summary>
        private DateTime m_Last = DateTime.Today.AddDays(-1);
        /// <summary>
        /// Read from the RTBInLineSearch setting in Initialize; when false, typing starts no
        /// search.
        /// </summary>
        private bool m_CanSearch = true;

        public RichTextBoxEx()
        {
        }

        /// <summary>
        /// Starts a fresh log stamped now for the named profile, saves it at once and reads the
        /// search and URL-detection settings. AddTextNodes calls it again when the date changes, so
        /// each day's lines go into a new log.
        /// </summary>
        public void Initialize(string profileName)
        {
            m_Conversation = new XmlConversation();
            m_Conversation.Started = DateTime.Now;
            m_Conversation.ProfileName = profileName;
            m_Conversation.Lines = new List<XmlLine>();
            m_Conversation = ConversationControl.SaveConversation(m_Conversation, false);
            m_CanSearch = ProfileControl.Global.GetSetting("Interface", "RTBInLineSearch").ToBoolean(true);
            this.DetectUrls = ProfileControl.Global.GetSetting("Interface", "RTBURLDetection").ToBoolean(true);
        }

        /// <summary>
        /// Draws and logs a closing notice, then adds a null line as the mark of where the session
        /// closed before saving.
        /// </summary>
        public void Closing()
        {
            AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "Closing..."));
            m_Conversation.Lines.Add(null);
            m_Conversation = ConversationControl.SaveConversation(m_Conversation, true);
        }

        /// <summary>
        /// Logging below runs even when the control has no handle yet, so a line is recorded
        /// whether or not it is drawn.
        /// </summary>
        public void AddTextNodes(params TextNode[] textNodes)
        {
            // A line whose every node is hidden (null or empty) is logged but not drawn.
            if (this.IsHandleCreated && Array.Exists(textNodes, n => n != null && n.Text != ""))
            {
                // Interface is drawn
                RtbeDelegate del = new RtbeDelegate(delegate()
                {
                    try
                    {
                        int maxchars = 0;
                        int charCount = 0;
                        if (ProfileControl.Global.GetSetting("Interface", "RTBMaxChars").ToBoolean(true))
                        {
                            // Truncation applies only when RTBMaxChars is on; otherwise maxchars
                            // stays 0, which the > 300 test below treats as no limit. The default
                            // limit is 1000 characters per line, timestamp included.
                            maxchars = ProfileControl.Global.GetSetting("Interface", "RTBMaxCharsNumber").ToInteger(1000);
                        }

                        // Check user is at the bottom of the text box.
                        // If they are, then scroll down to the newly added text,
                        // If they were not, let them continue to look at older text while new stuff is added.
                        bool goToEnd = false;
                        if (this.SelectionStart == this.Text.Length)
                            goToEnd = true;

                        // Remember the user's selection to put it back afterwards.
                        int selectionStart = this.SelectionStart;
                        int selectionLength = this.SelectionLength;

                        // Put the cursor (or start of the selection to be overwritten) at the
                        // bottom where the new text is to be put.
                        // The cursor or selection length is set to 0, so that nothing is overwritten.
                        this.SelectionStart = this.Text.Length;
                        this.SelectionLength = 0;

                        TextNode stamp;

                        // Add timestamp
                        if (m_Last.Equals(DateTime.Today))
                            stamp = TextNode.Timestamp;
                        else
                        {
                            // A new day with lines already logged starts a new log for the same
                            // profile; the very first line drawn finds the log empty and keeps it.
                            if (m_Conversation.Lines.Count > 0)
                                this.Initialize(m_Conversation.ProfileName);
                            stamp = TextNode.FullTimestamp;
                            m_Last = DateTime.Today;
                        }

                        if (stamp != null)
                        {
                            this.SelectionColor = stamp.Color;
                            this.AddText(stamp.Text, stamp.Color, null);
                            // The stamp counts towards the line's character limit.
                            charCount += stamp.Text.Length;
                        }

                        // Indent text after the 1st line.
                        SelectionHangingIndent = 20;

                        // Add nodes
                        for (int i = 0; i < textNodes.Length; i++)
                        {
                            if (textNodes[i] != null && textNodes[i].Text != "")
                            {
                                this.SelectionColor = textNodes[i].Color;
                                if (textNodes[i].Font != null)
                                    this.SelectionFont = textNodes[i].Font;

                                // Example: with maxchars 1000 and 980 characters already on the
                                // line, a 50-character node fails the first test (1030 > 1000) and
                                // passes the second (983 < 1000), so its first 17 characters plus
                                // "..." are drawn, ending at exactly 1000. Because charCount still
                                // grows by the full 50, each later node on that line is dropped.
                                // Limits of 300 or less turn truncation off.
                                if (maxchars > 300 && charCount + textNodes[i].Text.Length > maxchars)
                                {
                                    // If we exceed 300 chars and are more than maxChars characters:
                                    if (charCount + 3 < maxchars)
                                        this.AddText(textNodes[i].Text.Substring(0, maxchars - charCount - 3) + "...", textNodes[i].Color, textNodes[i].Font);
                                    // We then cut off the rest.
                                }
                                else
                                {
                                    this.AddText(textNodes[i].Text, textNodes[i].Color, textNodes[i].Font);
                                }
                                charCount += textNodes[i].Text.Length;
                            }
                        }

                        // Ends the line at the caret, which AddText left after the last node.
                        this.SelectedText = Environment.NewLine;

                        if (goToEnd)
                        {
                            this.SelectionStart = this.Text.Length;
                            this.SelectionLength = 0;
                        }
                        else
                        {
                            this.SelectionStart = selectionStart;
                            this.SelectionLength = selectionLength;
                        }
                        
                        this.ScrollToCaret();
                    }
                    catch (Exception)
                    {
                        // Interface error
                    }
                });
                // Invoke runs the drawing on the UI thread and waits for it, so a log swapped for
                // a new day is already in place when the line is added below.
                this.Invoke(del);
            }

            // The log keeps each node's style and source text rather than the drawn text, so a
            // redraw rebuilds the node in the style's current look.
            XmlLine line = new XmlLine();
            line.TextNodes = new List<XmlTextNode>();
            // Null nodes, from hidden styles, are skipped here as when drawing.
            foreach (TextNode c in textNodes)
            {
                if (c == null)
                    continue;
                XmlTextNode node = new XmlTextNode();
                node.Style = c.Style;
                node.Text = c.Source;
                line.TextNodes.Add(node);
            }
            line.Stamp = DateTime.Now;
            m_Conversation.Lines.Add(line);
            m_Conversation = ConversationControl.SaveConversation(m_Conversation, true);
        }

        public void SetConversation(XmlConversation conversation)
        {
            // Shows another saved conversation, drawing only its last 500 lines.
            m_Conversation = conversation;
            RefreshText(500);
        }

        public void RefreshText()
        {
            // The overloads pass DateTime.MinValue for no start bound, TimeSpan.MaxValue for no
            // length and -1 for every line.
            RefreshText(DateTime.MinValue);
        }

        public void RefreshText(DateTime startAt)
        {
            RefreshText(startAt, TimeSpan.MaxValue, -1);
        }

        internal void RefreshText(DateTime startAt, int totalLines)
        {
            RefreshText(startAt, TimeSpan.MaxValue, totalLines);
        }

        public void RefreshText(int totalLines)
        {
            RefreshText(DateTime.MinValue, TimeSpan.MaxValue, totalLines);
        }

        /// <summary>
        /// Clears the box and redraws those logged lines that are among the last totalLines and
        /// stamped from startAt to startAt + length. Example: with 800 lines and totalLines 500,
        /// only lines at index 300 onwards can be drawn. Unlike AddTextNodes, this works on the
        /// calling thread and stamps each line with its logged time.
        /// </summary>
        public void RefreshText(DateTime startAt, TimeSpan length, int totalLines)
        {
            // A day before the log's start makes the first drawn line carry a full date.
            m_Last = m_Conversation.Started.AddDays(-1);
            int maxchars = 0;
            int charCount = 0;
            if (ProfileControl.Global.GetSetting("Interface", "RTBMaxChars").ToBoolean(true))
            {
                maxchars = ProfileControl.Global.GetSetting("Interface", "RTBMaxCharsNumber").ToInteger(1000);
            }
            // TimeSpan.MaxValue is mapped straight to DateTime.MaxValue, because adding it to a
            // date would overflow and throw.
            DateTime endAt = length == TimeSpan.MaxValue ? DateTime.MaxValue : startAt + length;
            this.Clear();
            if (totalLines == -1)
                totalLines = m_Conversation.Lines.Count;
            for (int i = 0; i < m_Conversation.Lines.Count; i++)
            {
                XmlLine line = m_Conversation.Lines[i];
                // Each node in its current style; a hidden style gives null, and a line with no
                // node shown is left out.
                List<TextNode> nodes = new List<TextNode>();
                if (line != null)
                {
                    foreach (XmlTextNode node in line.TextNodes)
                        nodes.Add(node == null || node.Text == "" ? null : GetTextNode(node));
                    if (!nodes.Exists(n => n != null && n.Text != ""))
                        continue;
                }
                if (line != null && (i >= m_Conversation.Lines.Count - totalLines && line.Stamp >= startAt && line.Stamp <= endAt))
                {
                    this.SelectionStart = this.Text.Length;
                    this.SelectionLength = 0;

                    // Add timestamp
                    TextNode stamp;
                    // Dates are compared line by line, so a full date stamp appears again each
                    // time the logged date changes.
                    if (m_Last.Date.Equals(line.Stamp.Date))
                    {
                        stamp = new TextNode(FCSObjects.Chatroom_Timestamp, line.Stamp.ToLongTimeString());
                    }
                    else
                    {
                        stamp = new TextNode(FCSObjects.Chatroom_Timestamp, line.Stamp.ToLongDateString() + "  " + line.Stamp.ToLongTimeString());
                        m_Last = line.Stamp.Date;
                    }
                    if (stamp != null)
                    {
                        this.SelectionColor = stamp.Color;
                        this.AddText(stamp.Text, stamp.Color, null);
                        charCount += stamp.Text.Length;
                    }

                    // Indent text after the 1st line.
                    SelectionHangingIndent = 20;

                    // Add nodes
                    for (int j = 0; j < nodes.Count; j++)
                    {
                        TextNode r = nodes[j];
                        if (r != null)
                        {
                            this.SelectionColor = r.Color;
                            if (r.Font != null)
                                this.SelectionFont = r.Font;

                            // Same per-line limit as in AddTextNodes.
                            if (maxchars > 300 && charCount + r.Text.Length > maxchars)
                            {
                                // If we exceed 300 chars and are more than maxChars characters:
                                if (charCount + 3 < maxchars)
                                    this.AddText(r.Text.Substring(0, maxchars - charCount - 3) + "...", r.Color, r.Font);
                                // We then cut off the rest.
                            }
                            else
                            {
                                this.AddText(r.Text, r.Color, r.Font);
                            }
                            charCount += r.Text.Length;
                        }
                    }
                }
                // A newline is added for each line not left out above once text exists, so lines
                // outside the range and the marks where sessions closed leave blank rows.
                if (this.Text.Length > 0)
                    this.SelectedText = Environment.NewLine;
                // The character limit counts from zero again for each logged line.
                charCount = 0;
            }
            // Ends with the caret at the bottom, showing the newest lines.
            this.SelectionStart = this.Text.Length;
            this.SelectionLength = 0;
            this.ScrollToCaret();
        }

        /// <summary>
        /// Adds text at the caret in the given colour, and font when one is given. Mono's
        /// RichTextBox gives text added within a line the format of the text before it, so the
        /// format is set on the added text.
        /// </summary>
        private void AddText(string text, Color color, Font font)
        {
            int start = this.SelectionStart;
            this.SelectedText = text;
            this.Select(start, text.Length);
            this.SelectionFont = font ?? this.Font;
            this.SelectionColor = color;
            // Leaves the caret after the added text with nothing selected, so the next call
            // appends after it.
            this.Select(start + text.Length, 0);
        }

        /// <summary>
        /// A numeric style is a named FCSObjects style, as SetStyle stores it. Any other style is
        /// parsed as an FCSSetting string, as the colour-and-font constructor writes it, and a
        /// default setting is passed alongside.
        /// </summary>
        private static TextNode GetTextNode(XmlTextNode node)
        {
            int number;
            if (Int32.TryParse(node.Style, out number))
                return FCSControl.GetTextNode((FCSObjects)number, node.Text);
            FCSSetting fcsSetting = FCSSetting.FromString(node.Style);
            return FCSControl.GetFromFCSSetting(fcsSetting, new FCSSetting(null, FontStyle.Regular, Color.Empty, Color.Empty, FCSStyle.Default, "%t"), node.Text);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Keeps the caret in view after the box changes size.
            this.ScrollToCaret();
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            String character = e.KeyChar.ToString();
            // While in-line search is on, each typed character extends the search and is marked
            // handled, so typing never goes into the text.
            if (m_CanSearch)
            {
                UpdateSearch(m_Search + character);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Tab and Shift+Tab move between matches only during a search and are left to the base
        /// class otherwise. Backspace shortens the search and ends it when one character or none is
        /// left; Escape ends it. Cut, paste and Delete are swallowed so the text cannot be changed,
        /// and Ctrl+C copies the selection.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message m, Keys keyData)
        {
            // Shift+Tab searches backwards while a search is active.
            if (keyData == (Keys.Tab | Keys.Shift))
            {
                if (this.m_Search != null)
                {
                    this.SearchPrevious();
                    return true;
                }
            }
            else if (keyData == Keys.Tab)
            {
                if (this.m_Search != null)
                {
                    this.SearchNext(true, true);
                    return true;
                }
            }
            else
            {
                if (keyData == Keys.Back)
                {
                    if (m_Search == null || m_Search.Length <= 1)
                        UpdateSearch(null);
                    else
                        UpdateSearch(m_Search.Substring(0, m_Search.Length - 1));
                    return true;
                }
                else if (keyData == Keys.Escape)
                {
                    UpdateSearch(null);
                    return true;
                }
                else if (keyData == (Keys.X | Keys.Control) || keyData == (Keys.V | Keys.Control) || keyData == Keys.Delete)
                    return true;
                else if (keyData == (Keys.C | Keys.Control))
                {
                    this.Copy();
                    return true;
                }
            }
            return base.ProcessCmdKey(ref m, keyData);
        }

        /// <summary>
        /// Passing null ends the search, and a shorter text searches again from the current match
        /// without a sound. Any other text searches from the caret, with a sound on failure. The
        /// first character of a new search also creates the floating box.
        /// </summary>
        private void UpdateSearch(string newSearch)
        {
            if (m_CanSearch == false)
                return;

            if (m_Search == null && newSearch != null)
            {
                m_txtSearch = new TextBox();
                // The box appears 10 pixels right of and below the mouse when the mouse is over
                // this control, otherwise beside the caret.
                if (this.Bounds.Contains(this.Parent.PointToClient(Control.MousePosition)))
                {
                    m_txtSearch.Location = this.Parent.PointToClient(Control.MousePosition) + new Size(10, 10);
                }
                else
                {
                    m_txtSearch.Location = this.Parent.PointToClient(this.PointToScreen(this.GetPositionFromCharIndex(this.SelectionStart))) + new Size(10, 10);
                }
                m_txtSearch.Size = new Size(60, 21);
                m_txtSearch.ReadOnly = true;
                m_txtSearch.ForeColor = Color.Black;
                m_txtSearch.BackColor = Color.White;
                m_txtSearch.BorderStyle = BorderStyle.Fixed3D;
                this.Parent.Controls.Add(m_txtSearch);
                m_txtSearch.BringToFront();

                // Moving the mouse over the box or clicking it removes the box and ends the
                // search.
                MouseEventDelegate m = new MouseEventDelegate(delegate(Object sender, MouseEventArgs e)
                {
                    m_txtSearch.Dispose();
                    m_txtSearch = null;
                    m_Search = null;
                    this.SelectionLength = 0;
                });
                m_txtSearch.MouseMove += m.Invoke;
                m_txtSearch.MouseClick += m.Invoke;
                m_txtSearch.Show();
            }
            else if (newSearch == null)
            {
                if (m_txtSearch != null)
                {
                    m_txtSearch.Dispose();
                    m_txtSearch = null;
                }
                m_Search = null;
                this.SelectionLength = 0;
                return;
            }
            else if (m_Search.StartsWith(newSearch))
            {
                // The new text is a prefix of the old one, as after Backspace, so the current
                // match still begins with it and is found again without advancing or sound.
                m_txtSearch.Text = newSearch;
                m_Search = newSearch;
                SearchNext(false, false);
                return;
            }

            m_txtSearch.Text = newSearch;
            m_Search = newSearch;
            // Searching from SelectionStart without advancing lets a longer text keep matching at
            // the current place when it can.
            this.SearchNext(true, false);
        }

        /// <summary>
        /// Searches from the caret, or one character further when forceAdvance is set, so Tab moves
        /// past the current match. If nothing is found, it wraps to the text before the caret, but
        /// only when the selection is a prefix of the search; an empty selection always is. The box
        /// turns pale green on a match and salmon on none, and ding plays a warning sound on
        /// failure. RichTextBoxFinds.None matches regardless of case.
        /// </summary>
        private void SearchNext(bool ding, bool forceAdvance)
        {
            int start = this.Find(m_Search, Math.Min(this.SelectionStart + (forceAdvance ? 1 : 0), this.Text.Length), this.Text.Length, RichTextBoxFinds.None);
            if (start == -1)
            {
                if (m_Search.StartsWith(this.SelectedText, StringComparison.CurrentCultureIgnoreCase))
                {
                    start = this.Find(m_Search, 0, this.SelectionStart - 1, RichTextBoxFinds.None);
                    if (start == -1)
                    {
                        m_txtSearch.BackColor = Color.Salmon;
                        if (ding)
                            SystemSounds.Exclamation.Play();
                    }
                    else
                    {
                        m_txtSearch.BackColor = Color.PaleGreen;
                        this.SelectionStart = start;
                        this.SelectionLength = m_Search.Length;
                        this.ScrollToCaret();
                    }
                }
                else
                {
                    m_txtSearch.BackColor = Color.Salmon;
                    if (ding)
                        SystemSounds.Exclamation.Play();
                }
            }
            else
            {
                m_txtSearch.BackColor = Color.PaleGreen;
                this.SelectionStart = start;
                this.SelectionLength = m_Search.Length;
                this.ScrollToCaret();
            }
        }

        private void SearchPrevious()
        {
            // Mirror of SearchNext going backwards from the selection; with nothing before it, it
            // wraps to the last match after it, and failure always plays the sound.
            int start = this.Find(m_Search, 0, this.SelectionStart - 1, RichTextBoxFinds.Reverse);
            if (start == -1)
            {
                if (m_Search.StartsWith(this.SelectedText, StringComparison.CurrentCultureIgnoreCase))
                {
                    start = this.Find(m_Search, Math.Min(this.SelectionStart + 1, this.Text.Length), this.Text.Length, RichTextBoxFinds.Reverse);
                    if (start == -1)
                    {
                        m_txtSearch.BackColor = Color.Salmon;
                        SystemSounds.Exclamation.Play();
                    }
                    else
                    {
                        m_txtSearch.BackColor = Color.PaleGreen;
                        this.SelectionStart = start;
                        this.SelectionLength = m_Search.Length;
                        this.ScrollToCaret();
                    }
                }
                else
                {
                    m_txtSearch.BackColor = Color.Salmon;
                    SystemSounds.Exclamation.Play();
                }
            }
            else
            {
                m_txtSearch.BackColor = Color.PaleGreen;
                this.SelectionStart = start;
                this.SelectionLength = m_Search.Length;
                this.ScrollToCaret();
            }
        }

        protected override void OnLinkClicked(LinkClickedEventArgs e)
        {
            try
            {
                // Opens the clicked link through frmMain.OpenDocument and moves the caret to the
                // end; any exception from opening is ignored.
                frmMain.OpenDocument(e.LinkText);
                this.SelectionStart = this.Text.Length;
                this.SelectionLength = 0;
                this.ScrollToCaret();
            }
            catch (Exception) { }
            base.OnLinkClicked(e);
        }
    }

    /// <summary>
    /// One run of text with its colour, font and style. Style holds either a named style's number
    /// or an FCSSetting string, and Source holds the text before styling; these two are what
    /// AddTextNodes logs.
    /// </summary>
    public class TextNode
    {
        private Color m_Color = Color.Empty;
        private string m_Text = "";
        private Font m_Font;
        private string m_StyleText;
        private string m_Source;
        
        public Color Color
        {
            get { return m_Color; }
        }

        public string Text
        {
            get { return m_Text; }
        }

        public Font Font
        {
            get { return m_Font; }
        }

        public string Style
        {
            get { return m_StyleText; }
        }

        /// <summary>
        /// The text as given, before a named style's template: what the log keeps, so that a
        /// redraw applies the template once.
        /// </summary>
        public string Source
        {
            get { return m_Source ?? m_Text; }
        }

        /// <summary>
        /// Marks the node as made in a named style from the given text.
        /// </summary>
        internal void SetStyle(FCSObjects style, string source)
        {
            this.m_StyleText = ((int)style).ToString();
            this.m_Source = source.Replace("\0", "");
        }

        public TextNode(Color color, string text)
            : this(null, color, text)
        {
        }

        /// <summary>
        /// Builds the style string from the font's family and style and the colour, with no family
        /// when font is null; NUL characters are removed from the text.
        /// </summary>
        public TextNode(Font font, Color color, string text)
        {
            if (font == null)
            {
                this.m_StyleText = new FCSSetting(null, FontStyle.Regular, color, Color.Empty, FCSStyle.Default, null).ToString();
            }
            else
            {
                this.m_StyleText = new FCSSetting(font.FontFamily.Name, font.Style, color, Color.Empty, FCSStyle.Default, null).ToString();
            }
            this.m_Font = font;
            this.m_Color = color;
            this.m_Text = text.Replace("\0", "");
        }

        public TextNode(FCSObjects style, string text)
        {
            TextNode r = FCSControl.GetTextNode(style, text);
            // Named styles are stored by their number, which RefreshText parses back. A hidden
            // style gives an empty node, which is not drawn.
            SetStyle(style, text);
            if (r == null)
                return;
            this.m_Font = r.Font;
            this.m_Color = r.Color;
            this.m_Text = r.Text.Replace("\0", "");            
        }

        public static TextNode Timestamp
        {
            // Each read makes a new node with the current time only; FullTimestamp puts the long
            // date and two spaces before the time.
            get { return new TextNode(FCSObjects.Chatroom_Timestamp, DateTime.Now.ToLongTimeString()); }
        }

        public static TextNode FullTimestamp
        {
            get { return new TextNode(FCSObjects.Chatroom_Timestamp, DateTime.Now.ToLongDateString() + "  " + DateTime.Now.ToLongTimeString()); }
        }

        public override string ToString()
        {
            // Shows the colour name and text in braces, such as "{Red: hello}".
            return "{" + Color.Name + ": " + Text + "}";
        }
    }
}
