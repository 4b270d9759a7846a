/*
 * A fixed-size modal form with one text box and OK and Cancel buttons; the caller shows it, checks
 * the dialog result and then reads the text through MessageText.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace dmscfg
{
    /// <summary>
    /// Asks for a text message to a connection's user. MessageText is the typed text.
    /// </summary>
    public sealed class MessageDlg : Form
    {
        readonly TextBox messageBox;

        public MessageDlg()
        {
            Text = "Send Message";
            // A fixed border and no minimize or maximize boxes keep the layout at its set size.
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(360, 80);

            messageBox = new TextBox { Location = new Point(12, 12), Size = new Size(336, 20) };
            // Setting DialogResult on each button makes a click close the modal dialog with that
            // result.
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(192, 44) };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(273, 44) };
            Controls.AddRange(new Control[] { messageBox, okButton, cancelButton });
            // Enter acts as OK and Esc acts as Cancel.
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// Reads the box at call time, and is empty if nothing was typed.
        /// </summary>
        public string MessageText { get { return messageBox.Text; } }
    }
}
