using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telsalia.Interface
{
    /// <summary>
    /// Lays out the settings and managers windows: rows of a label and the control beside it,
    /// then a row of buttons.
    /// </summary>
    internal class FormRows
    {
        private readonly Control m_Parent;
        private readonly int m_Left;
        private int m_Top;

        public FormRows(Control parent, int left, int top)
        {
            m_Parent = parent;
            m_Left = left;
            m_Top = top;
        }

        /// <summary>
        /// Where the next row goes.
        /// </summary>
        public int Top
        {
            get { return m_Top; }
        }

        public T Add<T>(string label, T control) where T : Control
        {
            if (label != "")
                m_Parent.Controls.Add(new Label() { Text = label, Location = new Point(m_Left, m_Top + 3), AutoSize = true });
            control.Location = new Point(m_Left + 110, m_Top);
            control.Width = 260;
            m_Parent.Controls.Add(control);
            m_Top += Math.Max(control.Height, 20) + 6;
            return control;
        }

        /// <summary>
        /// A button in the row below the last one, the index-th from the left.
        /// </summary>
        public Button AddButton(Control parent, string text, int index, EventHandler click)
        {
            Button button = new Button() { Text = text, Location = new Point(m_Left + index * 74, m_Top + 6), Size = new Size(70, 26) };
            button.Click += click;
            parent.Controls.Add(button);
            return button;
        }
    }
}
