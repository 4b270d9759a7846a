/*
 * Builds the console's root node with one list view and a "Connect to Server…" action, and keeps
 * the set of server children across saves. The action shows a computer picker, adds a
 * ComputerScopeNode for each chosen name and marks the console modified. Saving writes the
 * children's ServerName values joined by '\n' as UTF-8, and loading splits those bytes back into
 * names and adds a node for each. Save casts every root child to ComputerScopeNode, so the root is
 * expected to hold only nodes of that type.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AlreLix.Windows.Forms.ActiveDirectory;
using Microsoft.ManagementConsole;
using Action = Microsoft.ManagementConsole.Action;

namespace dmscfg
{
    /// <summary>
    /// The snap-in: a root node whose children are the administered servers. The console keeps their
    /// names, one a line, and connects to them again when it is opened.
    /// </summary>
    [SnapInSettings("{6B1F3C2A-8E4D-4F7B-9A2C-5D3E1F0B7C64}", DisplayName = "DMS Servers", Description = "Administers DMS servers, their client connections and sessions")]
    public sealed class DmsSnapIn : SnapIn
    {
        public DmsSnapIn()
        {
            RootNode = new ScopeNode { DisplayName = "DMS Servers" };
            // The root shows the same icon whether or not it is selected.
            RootNode.ImageIndex = RootNode.SelectedImageIndex = (int)Icons.Root;
            RootNode.ViewDescriptions.Add(new MmcListViewDescription { DisplayName = "Servers", ViewType = typeof(ServersListView) });

            Action connectAction =
                    new Action("Connect to Server…", "Administer one or more DMS servers") { ImageIndex = (int)Icons.ConnectServer };
            connectAction.Triggered += ConnectToServers;
            RootNode.ActionsPaneItems.Add(connectAction);
        }

        void ConnectToServers(object s, ActionEventArgs e)
        {
            ObjectPicker picker = new ObjectPicker
            {
                AllowedObjectTypes = ObjectTypes.Computers,
                DefaultObjectTypes = ObjectTypes.Computers,
                AllowedLocations = Locations.All,
                DefaultLocations = Locations.JoinedDomain,
                MultiSelect = true
            };
            // Any result other than OK, such as Cancel, leaves the tree and IsModified unchanged.
            if (Console.ShowDialog(picker) != DialogResult.OK)
                return;

            // Names are added as picked, with no check against existing children, so picking a
            // server that is already listed adds a second node for it.
            foreach (string name in picker.SelectedNames)
                RootNode.Children.Add(new ComputerScopeNode(name));
            // Marks the console as changed so that the host offers to save it.
            IsModified = true;
        }

        protected override void OnLoadCustomData(AsyncStatus status, byte[] persistenceData)
        {
            string names = Encoding.UTF8.GetString(persistenceData);
            // Splitting on both '\r' and '\n' with empty entries removed reads "\n"- and
            // "\r\n"-separated text alike: "a\r\nb\n" gives two nodes, a and b, and empty data
            // gives none. Loaded nodes are appended to any children already present.
            foreach (string name in names.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                RootNode.Children.Add(new ComputerScopeNode(name));
        }

        protected override byte[] OnSaveCustomData(SyncStatus status)
        {
            // Two children named a and b save as the bytes of "a\nb", with no trailing newline.
            return Encoding.UTF8.GetBytes(string.Join("\n", RootNode.Children.Cast<ComputerScopeNode>().Select(node => node.ServerName)));
        }
    }
}
