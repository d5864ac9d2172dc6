using System;
using System.Drawing;
using System.Windows.Forms;

namespace CustomPopManager
{
    /// <summary>
    /// Hosts a control of a form in a panel docked at the form's right side, with a title bar
    /// (image and text) and a button that hides it. Show and Hide bring it up and put it away.
    /// </summary>
    public class PopManager
    {
        /// <summary>
        /// The form and the control the manager hosts, and its title bar's text and image.
        /// </summary>
        public class PopManagerInformation
        {
            public PopManagerInformation(Form owner, Control control)
            {
                Owner = owner;
                Control = control;
            }

            public Form Owner { get; private set; }
            public Control Control { get; private set; }
            public string Text { get; set; }
            public Image Image { get; set; }
        }

        private readonly PopManagerInformation information;
        private readonly Panel popPanel = new Panel();
        private readonly Label title = new Label();
        private readonly Button hideButton = new Button();
        private readonly Button showButton = new Button();
        private readonly ToolTip toolTip = new ToolTip();

        public PopManager(PopManagerInformation information)
        {
            this.information = information;
            Control control = information.Control;
            control.Parent?.Controls.Remove(control);
            control.Dock = DockStyle.Fill;

            title.Dock = DockStyle.Top;
            title.Height = 22;
            title.Image = information.Image;
            title.ImageAlign = ContentAlignment.MiddleLeft;
            title.TextAlign = ContentAlignment.MiddleCenter;
            title.BackColor = SystemColors.ActiveCaption;
            title.ForeColor = SystemColors.ActiveCaptionText;
            hideButton.Text = "X";
            hideButton.Dock = DockStyle.Right;
            hideButton.Width = 22;
            hideButton.Click += delegate { Hide(); };
            title.Controls.Add(hideButton);

            popPanel.Dock = DockStyle.Right;
            popPanel.Width = control.Width;
            popPanel.BorderStyle = BorderStyle.FixedSingle;
            popPanel.Controls.Add(control);
            popPanel.Controls.Add(title);
            popPanel.Visible = false;
            information.Owner.Controls.Add(popPanel);

            // While the panel is hidden, a strip at the owner's right edge brings it back.
            showButton.Text = "\u00AB";
            showButton.Dock = DockStyle.Right;
            showButton.Width = 22;
            showButton.Visible = false;
            showButton.Click += delegate { Show(); };
            information.Owner.Controls.Add(showButton);
            Text = information.Text;
        }

        public string Text
        {
            get { return title.Text; }
            set
            {
                title.Text = value;
                toolTip.SetToolTip(showButton, value);
            }
        }

        public string HideToopTipText
        {
            get { return toolTip.GetToolTip(hideButton); }
            set { toolTip.SetToolTip(hideButton, value); }
        }

        public string AutoHideToopTipText { get; set; }

        /// <summary>
        /// The hosted control's size; the pop panel takes its width.
        /// </summary>
        public Size ControlSize
        {
            get { return information.Control.Size; }
            set
            {
                information.Control.Size = value;
                popPanel.Width = value.Width;
            }
        }

        /// <summary>
        /// The z-order index the hosted control takes inside the pop panel.
        /// </summary>
        public int ZorderControl { get; set; }

        /// <summary>
        /// The z-order index the pop panel takes among the owner's controls.
        /// </summary>
        public int ZorderPopPanel { get; set; }

        public void Show()
        {
            popPanel.Controls.SetChildIndex(information.Control, Math.Min(ZorderControl, popPanel.Controls.Count - 1));
            information.Owner.Controls.SetChildIndex(popPanel, Math.Min(ZorderPopPanel, information.Owner.Controls.Count - 1));
            popPanel.Visible = true;
            showButton.Visible = false;
        }

        public void Hide()
        {
            popPanel.Visible = false;
            showButton.Visible = true;
        }
    }
}
