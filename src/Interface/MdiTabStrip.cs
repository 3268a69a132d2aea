using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telsalia.Interface
{
    /// <summary>
    /// A strip of tabs, one for each window inside the MDI form it is placed on: the active
    /// window's tab is drawn active, a click on a tab activates its window, and a closed window's
    /// tab goes.
    /// </summary>
    public class MdiTabStrip : ToolStrip
    {
        private Form m_MdiParent;
        private MdiTabStripButton m_SelectedTab;

        public Color ActiveBorderColor { get; set; }
        public Color InactiveBorderColor { get; set; }
        public Color InactiveForeColor { get; set; }

        public MdiTabStripButton SelectedTab
        {
            get { return m_SelectedTab; }
            set
            {
                m_SelectedTab = value;
                Invalidate();
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (m_MdiParent != null)
                m_MdiParent.MdiChildActivate -= MdiParent_MdiChildActivate;
            m_MdiParent = FindForm();
            if (m_MdiParent != null)
                m_MdiParent.MdiChildActivate += MdiParent_MdiChildActivate;
        }

        /// <summary>
        /// Adds a tab for a window seen the first time, and selects the active window's tab.
        /// </summary>
        private void MdiParent_MdiChildActivate(object sender, EventArgs e)
        {
            Form child = m_MdiParent.ActiveMdiChild;
            MdiTabStripButton tab = null;
            foreach (ToolStripItem item in Items)
                if (item is MdiTabStripButton && ((MdiTabStripButton)item).Form == child)
                    tab = (MdiTabStripButton)item;
            if (child != null && tab == null)
            {
                tab = new MdiTabStripButton(child);
                Items.Add(tab);
                child.TextChanged += delegate(object s, EventArgs a) { tab.Text = child.Text; };
                child.FormClosed += delegate(object s, FormClosedEventArgs a)
                {
                    Items.Remove(tab);
                    if (SelectedTab == tab)
                        SelectedTab = null;
                };
            }
            SelectedTab = tab;
        }
    }

    /// <summary>
    /// One window's tab on an MdiTabStrip.
    /// </summary>
    public class MdiTabStripButton : ToolStripButton
    {
        private readonly Form m_Form;

        public MdiTabStripButton(Form form)
            : base(form.Text)
        {
            m_Form = form;
        }

        public Form Form
        {
            get { return m_Form; }
        }

        public MdiTabStripButtonState State
        {
            get
            {
                bool active = Owner != null && ((MdiTabStrip)Owner).SelectedTab == this;
                if (active)
                    return Selected ? MdiTabStripButtonState.ActiveHover : MdiTabStripButtonState.Active;
                return Selected ? MdiTabStripButtonState.Hover : MdiTabStripButtonState.Inactive;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            m_Form.Activate();
            m_Form.Refresh();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            MdiTabStrip strip = (MdiTabStrip)Owner;
            MdiTabStripButtonState state = State;
            bool active = state == MdiTabStripButtonState.Active || state == MdiTabStripButtonState.ActiveHover;
            bool hover = state == MdiTabStripButtonState.ActiveHover || state == MdiTabStripButtonState.Hover;
            Rectangle bounds = new Rectangle(0, 0, Width - 1, Height - 1);
            using (Brush back = new SolidBrush(active ? SystemColors.Window : hover ? SystemColors.ControlLight : SystemColors.Control))
                e.Graphics.FillRectangle(back, bounds);
            using (Pen border = new Pen(active ? strip.ActiveBorderColor : strip.InactiveBorderColor))
                e.Graphics.DrawRectangle(border, bounds);
            TextRenderer.DrawText(e.Graphics, Text, Font, bounds,
                active ? SystemColors.ControlText : strip.InactiveForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
