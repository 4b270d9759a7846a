/*
 * An MMC scope node for one client connection, holding the Connection in Tag. The constructor
 * fills five sub-item columns, adds the Sessions view passed in by ComputerScopeNode, and wires
 * three actions. One drops the connection and removes this node, one sends a message typed in a
 * MessageDlg, and one drops all sessions of the connection.
 */
using System;
using System.Collections.Generic;
using Microsoft.ManagementConsole;
using dmssrvLib;
using System.Windows.Forms;
using Action = Microsoft.ManagementConsole.Action;
namespace dmscfg
{
    public sealed class ConnectionNode : ScopeNode
    {
        /// <summary>
        /// Any status other than the two listed maps to "Unknown".
        /// </summary>
        string GetConnectionStatus(ConnectionStatus connectionStatus)
        {
            switch (connectionStatus)
            {
                case ConnectionStatus.ClientDisconnected:
                    return "Disconnected";
                case ConnectionStatus.ClientConnected:
                    return "Connected";
                default:
                    return "Unknown";
            }
        }

        public ConnectionNode(Connection connection, ViewDescription sessions_view)
            : base(true)
        {
            Tag = connection;
            DisplayName = connection.UserName;
            ImageIndex = SelectedImageIndex = (int)Icons.Connection;
            // The order matches the ConnectionsListView columns after User (DisplayName): Source,
            // Status, SessionId, ProcessId, Type.
            SubItemDisplayNames.AddRange(new string[]{
                connection.Source,
                GetConnectionStatus(connection.Status),
                connection.SessionId.ToString(),
                connection.ProcessId.ToString(),
                connection.Client64 ? "64-Bit" : "32-Bit"
            });

            Action dropConnectionAction =
                    new Action("Drop Connection", "Forcefully drop the selected connection") { ImageIndex = (int)Icons.ConnectionDrop };
            Action sendMessageAction =
                    new Action("Send Message…", "Send a text message to a user over this connection") { ImageIndex = (int)Icons.ConnectionSendMessage };

            Action dropAllSessionsAction =
                    new Action("Drop All Sessions", "Forcefully drop all sessions inside this connection") { ImageIndex = (int)Icons.ConnectionDropAll };

            dropConnectionAction.Triggered += delegate(object s, ActionEventArgs e)
            {
                connection.Drop();
                // The node is removed from the tree right after the drop call returns.
                this.Parent.Children.Remove(this);

            };
            sendMessageAction.Triggered += delegate(object s, ActionEventArgs e)
            {
                using (var dlg = new MessageDlg())
                {
                    // The message is sent only when the dialog returns OK, and the using block
                    // disposes the dialog in either case.
                    if (DialogResult.OK == this.SnapIn.Console.ShowDialog(dlg))
                        connection.SendCustomMessage(dlg.MessageText);
                }

            };

            dropAllSessionsAction.Triggered += delegate(object s, ActionEventArgs e)
            {
                // The node stays in the tree; only its sessions are dropped.
                connection.DropAllSessions();
            };


            ActionsPaneItems.Add(dropConnectionAction);
            ActionsPaneItems.Add(sendMessageAction);
            ActionsPaneItems.Add(dropAllSessionsAction);

            ViewDescriptions.Add(sessions_view);
        }

        public dmssrvLib.Connection Connection { get { return Tag as Connection; } }
    }
}
