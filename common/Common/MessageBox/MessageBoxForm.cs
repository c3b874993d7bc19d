using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Common.MessageBox
{
    /// <summary>
    /// The add-in's message box: the title, an icon, the message and the buttons. MessageBoxManager
    /// shows it modal (ShowDialog) or, without buttons, as the modeless progress box.
    /// </summary>
    public class MessageBoxForm : Form
    {
        #region Fields

        /// <summary>
        /// Panel of the icon, the heading, the message and the buttons.
        /// </summary>
        private TableLayoutPanel contentPanel;

        /// <summary>
        /// Row of contentPanel under the message.
        /// </summary>
        private int buttonRow;

        #endregion

        #region Enums

        /// <summary>
        /// Buttons of the box.
        /// </summary>
        public enum ButtonType { OK }

        /// <summary>
        /// Icon of the box.
        /// </summary>
        public enum IconType { None, Information }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a box with buttons (the modal box).
        /// </summary>
        /// <param name="title">Window title.</param>
        /// <param name="message">The message.</param>
        /// <param name="buttonType">Buttons to show.</param>
        /// <param name="iconType">Icon to show.</param>
        public MessageBoxForm(string title, string message, ButtonType buttonType, IconType iconType)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            Initialize(title, null, message, iconType);
            AddButtons(new Button[] { CreateButton("OK", DialogResult.OK) });
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Initializes a box without buttons (the modeless box, closed by the code that opened it).
        /// </summary>
        /// <param name="title">Window title.</param>
        /// <param name="category">Heading above the message.</param>
        /// <param name="message">The message.</param>
        public MessageBoxForm(string title, string category, string message)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            Initialize(title, category, message, IconType.Information);
            ControlBox = false;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the window: icon on the left, heading and message on the right.
        /// </summary>
        private void Initialize(string title, string heading, string message, IconType iconType)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            TopMost = true;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            contentPanel = new TableLayoutPanel();
            contentPanel.AutoSize = true;
            contentPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            contentPanel.ColumnCount = 2;
            contentPanel.Padding = new Padding(10);

            Icon icon = GetIcon(iconType);
            if (null != icon)
            {
                PictureBox picture = new PictureBox();
                picture.Image = icon.ToBitmap();
                picture.Size = new Size(icon.Width, icon.Height);
                picture.Margin = new Padding(0, 0, 10, 0);
                contentPanel.Controls.Add(picture, 0, 0);
            }

            int row = 0;
            if (!string.IsNullOrEmpty(heading))
            {
                Label headingLabel = CreateLabel(heading);
                headingLabel.Font = new Font(Font, FontStyle.Bold);
                contentPanel.Controls.Add(headingLabel, 1, row++);
            }
            contentPanel.Controls.Add(CreateLabel(message), 1, row);
            buttonRow = row + 1;
            Controls.Add(contentPanel);
        }

        /// <summary>
        /// Puts the buttons in a row under the message; the first answers Enter, the last Escape.
        /// </summary>
        private void AddButtons(Button[] buttons)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.AutoSize = true;
            panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel.FlowDirection = FlowDirection.LeftToRight;
            panel.Anchor = AnchorStyles.Right;
            panel.Margin = new Padding(0, 10, 0, 0);
            panel.Controls.AddRange(buttons);
            contentPanel.Controls.Add(panel, 1, buttonRow);
            AcceptButton = buttons[0];
            CancelButton = buttons[buttons.Length - 1];
        }

        /// <summary>
        /// Creates a button that closes the box with the result.
        /// </summary>
        private static Button CreateButton(string text, DialogResult result)
        {
            Button button = new Button();
            button.Text = text;
            button.DialogResult = result;
            return button;
        }

        /// <summary>
        /// Creates a label that wraps long text.
        /// </summary>
        private static Label CreateLabel(string text)
        {
            Label label = new Label();
            label.Text = text;
            label.AutoSize = true;
            label.MaximumSize = new Size(400, 0);
            label.Margin = new Padding(0, 3, 0, 3);
            return label;
        }

        /// <summary>
        /// Gets the system icon of the icon type; null for None.
        /// </summary>
        private static Icon GetIcon(IconType iconType)
        {
            switch (iconType)
            {
                case IconType.Information:
                    return SystemIcons.Information;
                default:
                    return null;
            }
        }

        #endregion
    }
}
