/*
 * An MMC scope node for one monitored server. It creates the server's COM MonitoringSite object,
 * keeps it in Tag and exposes it through Server. Its children are ConnectionNode items built from
 * Server.Connections at construction and rebuilt when the console Refresh verb reaches OnRefresh.
 * After that, the server's connection-added and connection-removed events add or remove single
 * children through SnapIn.BeginInvoke, so the tree is changed on the snap-in's thread. The
 * Disconnect action detaches those handlers and removes the node from its parent.
 */
using System;
using System.Collections.Generic;
using Microsoft.ManagementConsole;
using dmssrvLib;
using Action = Microsoft.ManagementConsole.Action;

namespace dmscfg
{
    public sealed class ComputerScopeNode : ScopeNode
    {
        MmcListViewDescription sessions_view;
        /// <summary>
        /// The handler delegates are kept in fields so DisconnectServer can detach the exact
        /// instances that were attached.
        /// </summary>
        _IMonitoringAdminEvents_OnConnectionAddedEventHandler OnConnectionAdded;
        _IMonitoringAdminEvents_OnConnectionRemovedEventHandler OnConnectionRemoved;

        public string ServerName
        {
            get;
            private set;
        }

        public ComputerScopeNode(string serverName)
        {
            ServerName = DisplayName = serverName;
            ImageIndex = SelectedImageIndex = (int)Icons.Computer;
            // COM activation of the server's MonitoringSite on the named computer.
            Tag = Microsoft.VisualBasic.Interaction.CreateObject("dmssrv.MonitoringSite", serverName);
            EnabledStandardVerbs = StandardVerbs.Refresh | StandardVerbs.Properties;

            ViewDescriptions.Add(new MmcListViewDescription { DisplayName = "Connections", ViewType = typeof(ConnectionsListView) });
            // This view is not added to this node's own views; each ConnectionNode receives and
            // shows the same description instance.
            sessions_view = new MmcListViewDescription { DisplayName = "Sessions", ViewType = typeof(SessionsListView) };

            Action disconnectAction =
                    new Action("Disconnect", "Stop administering this server") { ImageIndex = (int)Icons.DisconnectServer };
            disconnectAction.Triggered += DisconnectServer;
            ActionsPaneItems.Add(disconnectAction);

            OnConnectionAdded = ConnectionAdded;
            OnConnectionRemoved = ConnectionRemoved;
            Server.OnConnectionAdded += OnConnectionAdded;
            Server.OnConnectionRemoved += OnConnectionRemoved;

            // Sub-item columns are filled before the connection children are added.
            Refresh();
            AddConnections();
        }

        protected override void OnRefresh(AsyncStatus status)
        {
            RefreshServer();
        }

        public void Refresh()
        {
            // Clearing first keeps repeated calls from appending extra sub-items.
            SubItemDisplayNames.Clear();

            SubItemDisplayNames.AddRange(new string[] {
                Server.ListenConnections ? "Yes":"No",
                Server.AutoDiscover ? "Enabled" : "Disabled"
            });

        }

        /// <summary>
        /// Returns null if Tag does not hold a MonitoringSite.
        /// </summary>
        public dmssrvLib.MonitoringSite Server { get { return this.Tag as MonitoringSite; } }

        void DisconnectServer(object s, ActionEventArgs e)
        {
            DisconnectServer();
        }

        void DisconnectServer()
        {
            // Handlers are detached before the node leaves the tree, so later server events no
            // longer queue work against it.
            Server.OnConnectionAdded -= OnConnectionAdded;
            Server.OnConnectionRemoved -= OnConnectionRemoved;

            // Marked while the node is still in the tree: leaving it clears SnapIn.
            SnapIn.IsModified =true;
            Parent.Children.Remove(this);
        }

        void RefreshServer()
        {
            // Rebuilds every child from the current Server.Connections list, not from a diff.
            Children.Clear();
            AddConnections();
        }

        void AddConnections()
        {
            foreach (Connection conn in Server.Connections)
            {
                AddConnection(conn);
            }
        }

        void ConnectionAdded(Connection conn)
        {
            // The connection is passed as the queued call's argument, and AddConnection runs later
            // on the snap-in's thread.
            SnapIn.BeginInvoke(new System.Action<Connection>((Connection c) => {
                AddConnection(c);
            }), new object[] { conn });
        }

        void ConnectionRemoved(Connection conn)
        {
            SnapIn.BeginInvoke(new System.Action<Connection>((Connection c) => {
                RemoveConnection(c);
            }),new object[]{conn});
        }

        void RemoveConnection(IConnection conn)
        {
            var id = conn.Id;
            // Linear search by Id that removes only the first matching child; if nothing matches,
            // the tree is left unchanged.
            for (int i = 0; i < Children.Count; i++)
            {
                var cn = Children[i].Tag as IConnection;
                if (cn.Id == id)
                {
                    Children.RemoveAt(i);
                    return;
                }
            }
        }

        void AddConnection(Connection connection)
        {
            this.Children.Add(new ConnectionNode(connection,sessions_view));
        }

        protected override void OnAddPropertyPages(PropertyPageCollection propertyPageCollection)
        {
            propertyPageCollection.Add(new GeneralServerPage(Server, this));
        }
    }
}
