/*
 * A report-mode list for the Connections view of a ComputerScopeNode. Its first column shows each
 * child's display name, and the other five follow the order of a ConnectionNode's sub-items.
 */
using System;
using System.Collections.Generic;
using Microsoft.ManagementConsole;

namespace dmscfg
{
    public sealed class ConnectionsListView : MmcListView
    {
        public ConnectionsListView()
        {

        }

        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);

            // The first column already exists after base initialization, so it is retitled rather
            // than added.
            Columns[0].Title = "User";
            Columns[0].SetWidth(300);

            Columns.AddRange(new MmcListViewColumn[] { 
                                        new MmcListViewColumn("Source", 120),
                                        new MmcListViewColumn("Status", 100),
                                        new MmcListViewColumn("SessionId",90),
                                        new MmcListViewColumn("ProcessId",90),
                                        new MmcListViewColumn("Type", 50)
            });

            Mode = MmcListViewMode.Report;
        }

        protected override void OnSelectionChanged(SyncStatus status)
        {
            // Selection data is cleared only when nothing is selected; a non-empty selection
            // leaves it unchanged.
            if (SelectedNodes.Count == 0)
            {
                SelectionData.Clear();

            }
        }
    }
}
