using System;
using System.Collections.Generic;
using Microsoft.ManagementConsole;

namespace dmscfg
{
    /// <summary>
    /// The root node's list of servers.
    /// </summary>
    public sealed class ServersListView : MmcListView
    {
        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);

            Columns[0].Title = "Server";
            Columns[0].SetWidth(200);

            // Order must match the sub items that ComputerScopeNode.Refresh writes.
            Columns.AddRange(new MmcListViewColumn[] {
                                        new MmcListViewColumn("Listen Connections", 120),
                                        new MmcListViewColumn("Auto-Discover", 100)
            });

            Mode = MmcListViewMode.Report;
        }
    }
}
