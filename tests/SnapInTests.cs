using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using dmscfg;
using dmssrvLib;
using Microsoft.ManagementConsole;
using Microsoft.VisualBasic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace dms.Tests
{
    /// <summary>
    /// The snap-in as the stand-in host starts it, against the stand-in server (one a
    /// process, on its default port) and real TCP clients.
    /// </summary>
    public class SnapInTests
    {
        /// <summary>
        /// One site serves all tests, so setting changes made through it stay in force for later
        /// tests.
        /// </summary>
        static readonly MonitoringSite site = (MonitoringSite)Interaction.CreateObject("dmssrv.MonitoringSite", "localhost");
        readonly SnapIn snapIn;

        public SnapInTests()
        {
            // Single fails unless exactly one type in the snap-in's assembly carries
            // SnapInSettingsAttribute. Activator then needs that type to have a public
            // parameterless constructor.
            Type snapInType = typeof(DmsSnapIn).Assembly.GetTypes().Single(t => t.IsDefined(typeof(SnapInSettingsAttribute), false));
            snapIn = (SnapIn)Activator.CreateInstance(snapInType);
            // The server removes a client closed by the previous test on its own reading thread,
            // so that connection may still be listed. Waiting here keeps it out of this test's
            // nodes and counts.
            WaitFor(() => site.Connections.Count == 0);
        }

        sealed class Client : IDisposable
        {
            readonly TcpClient tcp = new TcpClient();
            readonly StreamReader reader;
            readonly StreamWriter writer;

            public Client(string user)
            {
                // 7790 is the server's default port; if DMSSRV_PORT is set to anything else, every
                // client here fails to connect.
                tcp.Connect(IPAddress.Loopback, 7790);
                // A missing reply makes ReadLine fail after 10 seconds rather than block the run.
                tcp.ReceiveTimeout = 10000;
                reader = new StreamReader(tcp.GetStream());
                writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true, NewLine = "\n" };
                // Session 2, process 4242 and 64 bits come back as the connection node's columns
                // in the settings test.
                Send("hello " + user + " 2 4242 64");
            }

            public void Send(string line) { writer.WriteLine(line); }
            public string Read() { return reader.ReadLine(); }

            /// <summary>Opens a session; its id.</summary>
            public string Open(string source, string devices)
            {
                Send("open " + source + " " + devices);
                // Expects the server's "session ID" reply and strips its prefix; any other reply
                // gives a wrong id.
                return Read().Substring("session ".Length);
            }

            public void Dispose() { tcp.Close(); }
        }

        void WaitFor(Func<bool> condition)
        {
            // Polls every 20 ms for up to 10 seconds. The condition is checked before queued calls
            // run, so one that already holds returns without running them.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(20);
                // Runs on this thread the calls the snap-in queued from server events, which lets
                // the nodes catch up between checks.
                snapIn.RunQueuedCalls();
            }
        }

        /// <summary>Opens the console saved with this machine's server.</summary>
        ScopeNode OpenServer()
        {
            // Saved data holds one server name per line; loading it fills the root's children,
            // here with only this machine's server.
            snapIn.LoadCustomData(Encoding.UTF8.GetBytes("localhost\n"));
            return snapIn.RootNode.Children.Single();
        }

        ScopeNode ConnectedClient(out Client client)
        {
            // The server node opens before the client connects, so the child arrives through the
            // connection-added event rather than the initial list.
            ScopeNode server = OpenServer();
            client = new Client("alice");
            WaitFor(() => server.Children.Count == 1);
            return server.Children[0];
        }

        [Fact]
        public void OpensOnTheRootWithConnectToServerAndTheListOfServers()
        {
            ScopeNode root = snapIn.RootNode;
            Assert.Equal(0, root.ImageIndex);
            Assert.Equal("Connect to Server…", root.ActionsPaneItems.Single().DisplayName);
            Assert.Equal(new[] { "Server", "Listen Connections", "Auto-Discover" }, root.View.Columns.Select(c => c.Title));
        }

        [Fact]
        public void ConnectToServerReachesThePickerWhoseComClassNeedsWindows()
        {
            // The action reaches the server picker, whose COM class can't be loaded here. It must
            // leave no node and no unsaved change behind.
            Assert.Throws<DllNotFoundException>(() => snapIn.RootNode.TriggerAction("Connect to Server"));
            Assert.Empty(snapIn.RootNode.Children);
            Assert.False(snapIn.IsModified);
        }

        [Fact]
        public void SavedConsoleReconnectsItsServersAndKeepsTheirNames()
        {
            // Both CRLF and LF line ends are accepted. Loading doesn't count as a change, and
            // saving joins the names with LF, with none after the last.
            snapIn.LoadCustomData(Encoding.UTF8.GetBytes("localhost\r\nhost2\n"));
            Assert.Equal(new[] { "localhost", "host2" }, snapIn.RootNode.Children.Select(n => n.DisplayName));
            Assert.False(snapIn.IsModified);
            Assert.Equal("localhost\nhost2", Encoding.UTF8.GetString(snapIn.SaveCustomData()));
        }

        [Fact]
        public void ServerNodeShowsItsSettingsAndItsConnectionsInTheConnectionsColumns()
        {
            // Here the client connects before the node opens, so its child comes from the list
            // read when the server node is built.
            using (new Client("alice"))
            {
                WaitFor(() => site.Connections.Count == 1);
                ScopeNode server = OpenServer();
                Assert.Equal(1, server.ImageIndex);
                // Listening is on and auto-discover is off, the state each test expects to start
                // from.
                Assert.Equal(new[] { "Yes", "Disabled" }, server.SubItemDisplayNames);
                Assert.Equal(new[] { "User", "Source", "Status", "SessionId", "ProcessId", "Type" }, server.View.Columns.Select(c => c.Title));
                ScopeNode connection = server.Children.Single();
                Assert.Equal("alice", connection.DisplayName);
                // Source is the loopback address the client came from; the other values echo the
                // hello line.
                Assert.Equal(new[] { "127.0.0.1", "Connected", "2", "4242", "64-Bit" }, connection.SubItemDisplayNames);
            }
        }

        void ApplyGeneralPage(ScopeNode server, bool listen, bool autoDiscover)
        {
            // The page must open with the server's current values, which the first asserts check
            // before anything changes.
            PropertyPage page = server.CreatePropertyPages().Single();
            Assert.Equal("General", page.Title);
            // Boxes are looked up by their text; two boxes with the same text would make
            // ToDictionary throw.
            var boxes = page.Control.Controls.OfType<CheckBox>().ToDictionary(box => box.Text);
            Assert.Equal(site.ListenConnections, boxes["Listen for connections"].Checked);
            Assert.Equal(site.AutoDiscover, boxes["Auto-discover"].Checked);
            boxes["Listen for connections"].Checked = listen;
            boxes["Auto-discover"].Checked = autoDiscover;
            Assert.True(page.Apply());
        }

        [Fact]
        public void GeneralPageSetsListeningAndAutoDiscoverOnTheServer()
        {
            ScopeNode server = OpenServer();
            ApplyGeneralPage(server, false, true);
            Assert.Equal(new[] { "No", "Enabled" }, server.SubItemDisplayNames);
            // With listening off, the server's socket is closed, so the connection is refused.
            Assert.Throws<SocketException>(() => new Client("alice"));

            // Turns listening back on because later tests' clients need it on the shared site. If
            // an assert above fails, listening stays off for the tests that follow.
            ApplyGeneralPage(server, true, false);
            Assert.Equal(new[] { "Yes", "Disabled" }, server.SubItemDisplayNames);
        }

        [Fact]
        public void RefreshListsTheConnectionsAnew()
        {
            ScopeNode connection = ConnectedClient(out Client client);
            using (client)
            {
                ScopeNode server = connection.Parent;
                server.RefreshVerb();
                // Refresh builds new child nodes instead of keeping the old ones.
                Assert.NotSame(connection, server.Children.Single());
                Assert.Equal("alice", server.Children[0].DisplayName);
            }
        }

        [Fact]
        public void DisconnectedServerLeavesTheConsoleModifiedAndFollowsNoEvents()
        {
            ScopeNode server = OpenServer();
            server.TriggerAction("Disconnect");
            Assert.Empty(snapIn.RootNode.Children);
            // Removing a server is a change to the saved console, unlike loading one.
            Assert.True(snapIn.IsModified);
            using (new Client("alice"))
            {
                WaitFor(() => site.Connections.Count == 1);
                // Runs whatever the new connection's event queued; the detached node must still
                // gain no child.
                snapIn.RunQueuedCalls();
                Assert.Empty(server.Children);
            }
        }

        [Fact]
        public void ClientsThatConnectAndLeaveAppearAndDisappear()
        {
            ScopeNode server = OpenServer();
            using (new Client("alice"))
            {
                WaitFor(() => server.Children.Count == 1);
                using (new Client("bob"))
                    WaitFor(() => server.Children.Count == 2);
                WaitFor(() => server.Children.Count == 1);
                Assert.Equal("alice", server.Children[0].DisplayName);
            }
        }

        [Fact]
        public void DropConnectionEndsTheClientAndRemovesItsNodeOnce()
        {
            ScopeNode connection = ConnectedClient(out Client client);
            using (client)
            {
                ScopeNode server = connection.Parent;
                connection.TriggerAction("Drop Connection");
                // The node goes as soon as the action runs, before the server has seen the client
                // leave.
                Assert.Empty(server.Children);
                Assert.Equal("bye", client.Read());
                // Null marks the end of the stream, caused by the socket shutdown that follows
                // "bye".
                Assert.Null(client.Read());
                WaitFor(() => site.Connections.Count == 0);
                // The server's later removal event must not touch the already removed node a
                // second time.
                snapIn.RunQueuedCalls();
                Assert.Empty(server.Children);
            }
        }

        static void AnswerMessageDialog(string text, bool ok, System.Action show)
        {
            EventHandler answer = (s, e) =>
            {
                // A pass that finds no visible dialog does nothing and waits for the next Idle.
                MessageDlg dialog = Application.OpenForms.OfType<MessageDlg>().FirstOrDefault(form => form.Visible);
                if (dialog == null)
                    return;
                dialog.Controls.OfType<TextBox>().Single().Text = text;
                ((Button)(ok ? dialog.AcceptButton : dialog.CancelButton)).PerformClick();
            };
            // Idle fires only while a message loop runs, so the dialog is answered from within the
            // call to show. Removing the handler in finally keeps it from answering later dialogs.
            Application.Idle += answer;
            try
            {
                show();
            }
            finally
            {
                Application.Idle -= answer;
            }
        }

        [Fact]
        public void SendMessageSendsTheTypedTextOnlyOnOK()
        {
            ScopeNode connection = ConnectedClient(out Client client);
            using (client)
            {
                AnswerMessageDialog("not sent", false, () => connection.TriggerAction("Send Message"));
                AnswerMessageDialog("hello alice", true, () => connection.TriggerAction("Send Message"));
                // The cancelled text was never sent, so the first line the client gets is the
                // accepted one.
                Assert.Equal("message hello alice", client.Read());
            }
        }

        [Fact]
        public void DropAllSessionsDropsEachAndKeepsTheConnection()
        {
            ScopeNode connection = ConnectedClient(out Client client);
            using (client)
            {
                string usb = client.Open("USB", "disk1");
                string network = client.Open("Network", "eth0");
                connection.TriggerAction("Drop All Sessions");
                // The replies come in the order the sessions were opened.
                Assert.Equal("dropped " + usb, client.Read());
                Assert.Equal("dropped " + network, client.Read());
                Assert.Equal(0, ((ConnectionNode)connection).Connection.Sessions.Count);
                // The same node object is still the server's only child, so dropping sessions
                // doesn't end the connection.
                Assert.Same(connection, connection.Parent.Children.Single());
            }
        }

        [Fact]
        public void SessionsViewFollowsTheSessionsWhileShown()
        {
            ScopeNode connection = ConnectedClient(out Client client);
            using (client)
            {
                string usb = client.Open("USB", "disk1");
                MmcListView view = connection.View;
                Assert.Equal(new[] { "Devices", "Status", "Bytes", "Start Time", "Source", "Age" }, view.Columns.Select(c => c.Title));
                // The first session was opened before Show and is still listed; later sessions
                // reach the view through events.
                view.Show();
                string serial = client.Open("Serial", "com1,com2");
                client.Open("Network", "eth0");
                WaitFor(() => view.ResultNodes.Count == 3);
                // A row's name is its devices joined by comma and space. Its image follows the
                // source: 6 for USB, 5 for Serial and 7 for Network.
                Assert.Equal(new[] { "disk1", "com1, com2", "eth0" }, view.ResultNodes.Select(row => row.DisplayName));
                Assert.Equal(new[] { 6, 5, 7 }, view.ResultNodes.Select(row => row.ImageIndex));
                // Sub-items run in the order Status, Bytes, Start Time, Source.
                Assert.Equal(new[] { "Running", "0" }, view.ResultNodes[0].SubItemDisplayNames.Take(2));
                Assert.Equal("USB", view.ResultNodes[0].SubItemDisplayNames[3]);

                client.Send("data " + usb + " hello");
                // "hello" is 5 bytes in UTF-8, counted because the session is running.
                WaitFor(() => view.ResultNodes[0].SubItemDisplayNames[1] == "5");
                client.Send("close " + serial);
                WaitFor(() => view.ResultNodes.Count == 2);

                view.Hide();
                client.Send("close " + usb);
                client.Open("USB", "disk2");
                // Once hidden, the view follows no events, so the closed and opened sessions
                // change nothing and it keeps 2 rows.
                snapIn.RunQueuedCalls();
                Assert.Equal(2, view.ResultNodes.Count);
            }
        }

        [Fact]
        public void SelectedSessionsAreDroppedPausedAndResumed()
        {
            ScopeNode connection = ConnectedClient(out Client client);
            using (client)
            {
                string usb = client.Open("USB", "disk1");
                string serial = client.Open("Serial", "com1");
                MmcListView view = connection.View;
                view.Show();
                view.Select(view.ResultNodes.ToList());
                Assert.Equal(new[] { "Drop", "Pause", "Resume" }, view.SelectionData.ActionsPaneItems.Select(a => a.DisplayName));
                // The server sends one line per selected session, in row order. The rows show the
                // new status at once, with no wait.
                view.TriggerSelectionAction("Pause");
                Assert.Equal("paused " + usb, client.Read());
                Assert.Equal("paused " + serial, client.Read());
                Assert.All(view.ResultNodes, row => Assert.Equal("Paused on server", row.SubItemDisplayNames[0]));

                client.Send("pause " + usb);
                // A session paused by both sides shows as plain Paused.
                WaitFor(() => view.ResultNodes[0].SubItemDisplayNames[0] == "Paused");
                view.Select(view.ResultNodes.Take(1).ToList());
                // Resuming from the server clears only the server's pause, so the client's pause
                // remains.
                view.TriggerSelectionAction("Resume");
                Assert.Equal("resumed " + usb, client.Read());
                Assert.Equal("Paused on client", view.ResultNodes[0].SubItemDisplayNames[0]);

                view.TriggerSelectionAction("Drop");
                Assert.Equal("dropped " + usb, client.Read());
                // The row goes only once the queued removal event has run.
                WaitFor(() => view.ResultNodes.Count == 1);
                view.Select(new ResultNode[0]);
                // With nothing selected, no actions are offered.
                Assert.Empty(view.SelectionData.ActionsPaneItems);
                view.Hide();
            }
        }
    }
}
