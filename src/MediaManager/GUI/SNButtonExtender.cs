using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MediaManager.GUI
{
    /// <summary>
    /// Shared look for a group of skinned controls: a control given SetDefaultBackdrop(c, true)
    /// draws with this extender's ImageStrip, edges and TextColors instead of its own.
    /// TextColors is indexed by the FLAG_* values (mouse state, plus FLAG_FOCUS_ON when checked).
    /// </summary>
    [ProvideProperty("DefaultBackdrop", typeof(Control))]
    public class SNButtonExtender : Component, IExtenderProvider, ISupportInitialize
    {
        public const int FLAG_MOUSE_OUT = 0;
        public const int FLAG_MOUSE_OVER = 1;
        public const int FLAG_MOUSE_DOWN = 2;
        public const int FLAG_MOUSE_DISABLE = 3;
        public const int FLAG_FOCUS_ON = 4;

        public enum eButtonState { Normal = 0, MouseOver = 1, MouseDown = 2, Disabled = 3 }

        private Color[] m_textColors = new Color[8];
        private readonly List<Control> m_controls = new List<Control>();

        public SNButtonExtender() { }

        public SNButtonExtender(IContainer container) : this()
        {
            if (container != null)
                container.Add(this);
        }

        public Image ImageStrip { get; set; }
        public uint EdgeLeft { get; set; }
        public uint EdgeTop { get; set; }
        public uint EdgeRight { get; set; }
        public uint EdgeBottom { get; set; }

        public Color[] TextColors
        {
            get { return m_textColors; }
            set { m_textColors = Eight(value); }
        }

        public bool CanExtend(object extendee)
        {
            return extendee is ISNLook;
        }

        public bool GetDefaultBackdrop(Control control)
        {
            return m_controls.Contains(control);
        }

        public void SetDefaultBackdrop(Control control, bool value)
        {
            ISNLook look = control as ISNLook;
            if (look == null)
                return;
            if (value)
            {
                if (!m_controls.Contains(control))
                    m_controls.Add(control);
                look.Extender = this;
            }
            else
            {
                m_controls.Remove(control);
                if (look.Extender == this)
                    look.Extender = null;
            }
            control.Invalidate();
        }

        public void BeginInit() { }

        public void EndInit()
        {
            foreach (Control c in m_controls)
                c.Invalidate();
        }

        /// <summary>A colour table of at least eight states holding the given colours.</summary>
        internal static Color[] Eight(Color[] colors)
        {
            if (colors == null)
                return new Color[8];
            if (colors.Length >= 8)
                return colors;
            Color[] all = new Color[8];
            Array.Copy(colors, all, colors.Length);
            return all;
        }
    }
}
