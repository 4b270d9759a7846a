// Stand-in for the DMS server (dmssrv), the COM server behind dmssrvLib, which can't be had here.
// Under Mono, Microsoft.VisualBasic's CreateObject("dmssrv.MonitoringSite", server) makes the class
// below, found by its ProgId in this DLL beside the program. Every MonitoringSite shares the one server
// state of the process. Its clients are real TCP clients on 127.0.0.1, port DMSSRV_PORT (default 7790),
// one command a line:
//   client: hello USER WINSESSION PID BITS | open SOURCE DEVICE[,DEVICE...] | data ID TEXT
//           | pause ID | resume ID | close ID
//   server: session ID | message TEXT | dropped ID | paused ID | resumed ID | bye | error LINE
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using dmssrvLib;

namespace dmssrv
{
    [ProgId("dmssrv.MonitoringSite")]
    public class MonitoringSite : dmssrvLib.MonitoringSite
    {
        static readonly List<Connection> connections = new List<Connection>();
        static _IMonitoringAdminEvents_OnConnectionAddedEventHandler connectionAdded;
        static _IMonitoringAdminEvents_OnConnectionRemovedEventHandler connectionRemoved;
        static TcpListener listener;
        static bool autoDiscover;
        static long lastId;

        static MonitoringSite()
        {
            Listen(true);
        }

        public bool ListenConnections
        {
            get { lock (connections) return listener != null; }
            set { Listen(value); }
        }

        /// <summary>Kept and read back; it has no other effect here.</summary>
        public bool AutoDiscover
        {
            get { return autoDiscover; }
            set { autoDiscover = value; }
        }

        public IConnectionCollection Connections
        {
            get { lock (connections) return new ConnectionItems(connections); }
        }

        public event _IMonitoringAdminEvents_OnConnectionAddedEventHandler OnConnectionAdded
        {
            add { lock (connections) connectionAdded += value; }
            remove { lock (connections) connectionAdded -= value; }
        }

        public event _IMonitoringAdminEvents_OnConnectionRemovedEventHandler OnConnectionRemoved
        {
            add { lock (connections) connectionRemoved += value; }
            remove { lock (connections) connectionRemoved -= value; }
        }

        public void Shutdown()
        {
            Listen(false);
            foreach (Connection connection in Connections)
                connection.Drop();
        }

        public void InstallLicense(string LicenseFile)
        {
            throw new COMException("The license was refused.", unchecked((int)0x80004005));
        }

        internal static ulong NewId()
        {
            return (ulong)Interlocked.Increment(ref lastId);
        }

        /// <summary>Listed and announced at once, so that a list read after it holds what was announced.</summary>
        internal static void Add(Connection connection)
        {
            lock (connections)
            {
                connections.Add(connection);
                connectionAdded?.Invoke(connection);
            }
        }

        internal static void Remove(Connection connection)
        {
            lock (connections)
            {
                connections.Remove(connection);
                connectionRemoved?.Invoke(connection);
            }
        }

        static void Listen(bool listen)
        {
            lock (connections)
            {
                if (listen == (listener != null))
                    return;
                if (!listen)
                {
                    listener.Stop();
                    listener = null;
                    return;
                }
                string port = Environment.GetEnvironmentVariable("DMSSRV_PORT");
                listener = new TcpListener(IPAddress.Loopback, string.IsNullOrEmpty(port) ? 7790 : int.Parse(port));
                listener.Start();
                new Thread(Accept) { IsBackground = true }.Start(listener);
            }
        }

        static void Accept(object listening)
        {
            try
            {
                while (true)
                {
                    TcpClient client = ((TcpListener)listening).AcceptTcpClient();
                    new Thread(new Connection(client).Run) { IsBackground = true }.Start();
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                // The listener was stopped.
            }
        }
    }

    /// <summary>One client's connection, from its hello line to the end of its stream.</summary>
    class Connection : dmssrvLib.Connection
    {
        readonly TcpClient client;
        readonly StreamWriter writer;
        readonly List<Session> sessions = new List<Session>();
        volatile ConnectionStatus status = ConnectionStatus.ClientConnected;

        public Connection(TcpClient client)
        {
            this.client = client;
            writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            Id = MonitoringSite.NewId();
            Source = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
        }

        public ulong Id { get; }
        public string UserName { get; private set; }
        public string Source { get; }
        public ConnectionStatus Status { get { return status; } }
        public int SessionId { get; private set; }
        public int ProcessId { get; private set; }
        public bool Client64 { get; private set; }

        public ISessionCollection Sessions
        {
            get { lock (sessions) return new SessionItems(sessions); }
        }

        public event _IConnectionEvents_OnSessionAddedEventHandler OnSessionAdded;
        public event _IConnectionEvents_OnSessionRemovedEventHandler OnSessionRemoved;

        /// <summary>The client gets "bye", then the end of its stream; the reading thread ends the connection.</summary>
        public void Drop()
        {
            Send("bye");
            client.Client.Shutdown(SocketShutdown.Both);
        }

        public void SendCustomMessage(string text)
        {
            Send("message " + text);
        }

        public void DropAllSessions()
        {
            foreach (Session session in Sessions)
                session.Drop();
        }

        internal void Send(string line)
        {
            lock (writer)
                writer.WriteLine(line);
        }

        internal void End(Session session)
        {
            lock (sessions)
                if (!sessions.Remove(session))
                    return;
            session.Status = SessionStatus.SessionDisconnected;
            OnSessionRemoved?.Invoke(session);
        }

        internal void Run()
        {
            using (client)
            {
                StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                if (!Hello(ReadLine(reader)))
                {
                    Send("error hello USER WINSESSION PID BITS");
                    return;
                }
                MonitoringSite.Add(this);
                string line;
                while ((line = ReadLine(reader)) != null)
                    Handle(line);
                status = ConnectionStatus.ClientDisconnected;
                MonitoringSite.Remove(this);
            }
        }

        static string ReadLine(StreamReader reader)
        {
            try
            {
                return reader.ReadLine();
            }
            catch (IOException)
            {
                return null; // the client went away
            }
        }

        bool Hello(string line)
        {
            string[] words = (line ?? "").Split(' ');
            if (words.Length != 5 || words[0] != "hello" || !int.TryParse(words[2], out int sessionId)
                || !int.TryParse(words[3], out int processId) || (words[4] != "32" && words[4] != "64"))
                return false;
            UserName = words[1];
            SessionId = sessionId;
            ProcessId = processId;
            Client64 = words[4] == "64";
            return true;
        }

        void Handle(string line)
        {
            string[] words = line.Split(new[] { ' ' }, 3);
            if (words[0] == "open" && words.Length == 3)
            {
                Session opened = new Session(this, words[1], words[2].Split(','));
                lock (sessions)
                    sessions.Add(opened);
                OnSessionAdded?.Invoke(opened);
                Send("session " + opened.Id);
                return;
            }
            Session session = words.Length > 1 ? Find(words[1]) : null;
            if (session == null)
                Send("error " + line);
            else if (words[0] == "data" && words.Length == 3)
                session.Count(words[2]);
            else if (words[0] == "pause" || words[0] == "resume")
                session.SetPause(SessionStatus.SessionPausedByClient, words[0] == "pause");
            else if (words[0] == "close")
                End(session);
            else
                Send("error " + line);
        }

        Session Find(string id)
        {
            lock (sessions)
                return sessions.FirstOrDefault(s => s.Id.ToString() == id);
        }
    }

    class Session : ISession
    {
        readonly Connection connection;
        long bytes;

        public Session(Connection connection, string source, string[] devices)
        {
            this.connection = connection;
            Id = MonitoringSite.NewId();
            DataSource = source;
            Devices = new DeviceItems(devices.Select(name => new Device(name)));
            CreationTime = DateTime.Now;
            Status = SessionStatus.SessionRunning;
        }

        public ulong Id { get; }
        public SessionStatus Status { get; set; }
        public dmssrvLib.Connection Connection { get { return connection; } }
        public IDeviceCollection Devices { get; }
        public ulong BytesTransferred { get { return (ulong)Interlocked.Read(ref bytes); } }
        public DateTime CreationTime { get; }
        public string DataSource { get; }

        public void Pause()
        {
            SetPause(SessionStatus.SessionPausedByServer, true);
            connection.Send("paused " + Id);
        }

        public void Resume()
        {
            SetPause(SessionStatus.SessionPausedByServer, false);
            connection.Send("resumed " + Id);
        }

        public void Drop()
        {
            connection.Send("dropped " + Id);
            connection.End(this);
        }

        /// <summary>Running is the status while neither side has paused the session.</summary>
        internal void SetPause(SessionStatus side, bool paused)
        {
            lock (this)
            {
                SessionStatus pauses = Status & (SessionStatus.SessionPausedByClient | SessionStatus.SessionPausedByServer);
                pauses = paused ? pauses | side : pauses & ~side;
                Status = pauses == 0 ? SessionStatus.SessionRunning : pauses;
            }
        }

        internal void Count(string text)
        {
            if (Status == SessionStatus.SessionRunning)
                Interlocked.Add(ref bytes, Encoding.UTF8.GetByteCount(text));
        }
    }

    class Device : IDevice
    {
        public Device(string name)
        {
            Key = Name = name;
        }

        public string Key { get; }
        public string Name { get; }
    }

    /// <summary>A snapshot: events change the server's lists on other threads.</summary>
    class Items<T> : IEnumerable
    {
        readonly List<T> items;

        public Items(IEnumerable<T> items)
        {
            this.items = new List<T>(items);
        }

        public int Count { get { return items.Count; } }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        protected T Item(object index)
        {
            return items[Convert.ToInt32(index)];
        }
    }

    class ConnectionItems : Items<dmssrvLib.Connection>, IConnectionCollection
    {
        public ConnectionItems(IEnumerable<dmssrvLib.Connection> items) : base(items) { }
        public dmssrvLib.Connection this[object Index] { get { return Item(Index); } }
    }

    class SessionItems : Items<ISession>, ISessionCollection
    {
        public SessionItems(IEnumerable<ISession> items) : base(items) { }
        public ISession this[object Index] { get { return Item(Index); } }
    }

    class DeviceItems : Items<IDevice>, IDeviceCollection
    {
        public DeviceItems(IEnumerable<IDevice> items) : base(items) { }
        public IDevice this[object Index] { get { return Item(Index); } }
    }
}
