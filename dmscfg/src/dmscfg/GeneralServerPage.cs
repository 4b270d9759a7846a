/*
 * Shows two check boxes seeded from a server object's ListenConnections and AutoDiscover values
 * when the page is built. On apply it writes both values back and asks the owning node to refresh.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using dmssrvLib;

namespace dmscfg
{
    /// <summary>
    /// The "General" property page of a server node. Applying it sets both values on the server and
    /// redraws the node's sub items.
    /// </summary>
    public sealed class GeneralServerPage : PropertyPage
    {
        /// <summary>
        /// The object whose properties the page reads at construction and writes on apply.
        /// </summary>
        readonly MonitoringSite server;
        readonly ComputerScopeNode node;
        readonly CheckBox listenConnections;
        readonly CheckBox autoDiscover;

        public GeneralServerPage(MonitoringSite server, ComputerScopeNode node)
        {
            this.server = server;
            this.node = node;
            Title = "General";

            // The boxes start from the server's values as read here; later changes on the server
            // are not reflected until a new page is built.
            listenConnections = new CheckBox { Text = "Listen for connections", Checked = server.ListenConnections, AutoSize = true, Location = new Point(12, 12) };
            autoDiscover = new CheckBox { Text = "Auto-discover", Checked = server.AutoDiscover, AutoSize = true, Location = new Point(12, 40) };
            Control = new UserControl { Size = new Size(300, 80) };
            Control.Controls.Add(listenConnections);
            Control.Controls.Add(autoDiscover);
        }

        /// <summary>
        /// Both values are written every time, whether or not they changed.
        /// </summary>
        protected override bool OnApply()
        {
            server.ListenConnections = listenConnections.Checked;
            server.AutoDiscover = autoDiscover.Checked;
            // Refresh runs only after both writes have been made.
            node.Refresh();
            // Returning true reports success to the caller of Apply.
            return true;
        }
    }
}
