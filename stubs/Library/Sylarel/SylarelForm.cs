// Stand-in for the host's form base class (Sylarel.Windows.Forms.SylarelForm): a Windows Form
// with a banner (logo, primary and secondary text) at the top and a button footer at the bottom.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Sylarel.Windows.Forms
{
    public class FormFooterPanel : FlowLayoutPanel
    {
        public enum ButtonType { OK, Cancel, Close }

        [Flags]
        public enum FooterButtons { None = 0, OK = 1, Cancel = 2, OKCancel = 3, Close = 4 }

        private readonly Dictionary<ButtonType, Button> _buttons = new Dictionary<ButtonType, Button>();
        private FooterButtons _shown;

        public FormFooterPanel()
        {
            Dock = DockStyle.Bottom;
            Height = 36;
            FlowDirection = FlowDirection.RightToLeft;
            foreach (var pair in new[] { (ButtonType.Close, "Kapat"), (ButtonType.Cancel, "İptal"), (ButtonType.OK, "Tamam") })
            {
                var button = new Button { Text = pair.Item2, Name = "btn" + pair.Item1 };
                _buttons[pair.Item1] = button;
                Controls.Add(button);
            }
            Buttons = FooterButtons.OKCancel;
        }

        public Button this[ButtonType type] { get { return _buttons[type]; } }

        public FooterButtons Buttons
        {
            get { return _shown; }
            set
            {
                _shown = value;
                _buttons[ButtonType.OK].Visible = value.HasFlag(FooterButtons.OK);
                _buttons[ButtonType.Cancel].Visible = value.HasFlag(FooterButtons.Cancel);
                _buttons[ButtonType.Close].Visible = value.HasFlag(FooterButtons.Close);
            }
        }
    }

    public class SylarelForm : Form
    {
        public enum FormAppearance { Normal, Dialog }

        private readonly PictureBox _logo = new PictureBox { Dock = DockStyle.Left, Width = 56, SizeMode = PictureBoxSizeMode.CenterImage };
        private readonly Label _primary = new Label { Dock = DockStyle.Top, Height = 22, Font = new Font(Control.DefaultFont, FontStyle.Bold) };
        private readonly Label _secondary = new Label { Dock = DockStyle.Fill };

        public SylarelForm()
        {
            var banner = new Panel { Dock = DockStyle.Top, Height = 56, BackColor = Color.White };
            banner.Controls.Add(_secondary);
            banner.Controls.Add(_primary);
            banner.Controls.Add(_logo);
            Footer = new FormFooterPanel();
            Controls.Add(banner);
            Controls.Add(Footer);
            StartPosition = FormStartPosition.CenterParent;
        }

        public FormFooterPanel Footer { get; }
        public FormFooterPanel.FooterButtons Buttons { get { return Footer.Buttons; } set { Footer.Buttons = value; } }
        public Image BannerLogo { get { return _logo.Image; } set { _logo.Image = value; } }
        public string PrimaryText { get { return _primary.Text; } set { _primary.Text = value; } }
        public string SecondaryText { get { return _secondary.Text; } set { _secondary.Text = value; } }
        public FormAppearance Appearance { get; set; }
        public bool StoreSettings { get; set; }
    }
}
