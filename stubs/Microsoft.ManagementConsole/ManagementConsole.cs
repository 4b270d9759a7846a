// Stand-in for the MMC 3.0 snap-in API (Microsoft.ManagementConsole), which only MMC itself hosts and no
// package registry serves. It holds only the types and members that the dmscfg snap-in calls, keeps the
// scope tree and the views as data and calls the snap-in's virtual methods the way MMC does; it draws
// nothing. The members marked "Host's part" do what MMC itself does; the example host (example/) and
// the tests call them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole
{
    public class AsyncStatus { }

    public class SyncStatus { }

    public class ActionEventArgs : EventArgs { }

    public delegate void ActionEventHandler(object sender, ActionEventArgs e);

    [Flags]
    public enum StandardVerbs { Refresh = 1, Properties = 2 }

    public enum MmcListViewMode { Report }

    public class Action
    {
        public Action(string displayName, string description)
        {
            DisplayName = displayName;
            Description = description;
        }

        public Action(string displayName, string description, int imageIndex, object tag)
            : this(displayName, description)
        {
            ImageIndex = imageIndex;
            Tag = tag;
        }

        public string DisplayName { get; set; }
        public string Description { get; set; }
        public int ImageIndex { get; set; }
        public object Tag { get; set; }
        public event ActionEventHandler Triggered;

        internal void Trigger()
        {
            Triggered?.Invoke(this, new ActionEventArgs());
        }

        /// <summary>The action whose name is the given one or, failing that, starts with it alone.</summary>
        internal static Action Find(IEnumerable<Action> actions, string name)
        {
            var list = actions.ToList();
            var found = list.Where(a => a.DisplayName == name).ToList();
            if (found.Count == 0)
                found = list.Where(a => a.DisplayName.StartsWith(name, StringComparison.Ordinal)).ToList();
            if (found.Count != 1)
                throw new ArgumentException("no single action named " + name);
            return found[0];
        }
    }

    public class Node
    {
        public string DisplayName { get; set; }
        public int ImageIndex { get; set; }
        public int SelectedImageIndex { get; set; }
        public object Tag { get; set; }
        public List<string> SubItemDisplayNames { get; } = new List<string>();
    }

    public class ResultNode : Node { }

    public class ResultNodeCollection : Collection<ResultNode> { }

    public class ScopeNodeCollection : Collection<ScopeNode>
    {
        readonly ScopeNode owner;

        internal ScopeNodeCollection(ScopeNode owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, ScopeNode item)
        {
            base.InsertItem(index, item);
            item.Parent = owner;
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var node in this)
                node.Detach();
            base.ClearItems();
        }

        protected override void SetItem(int index, ScopeNode item)
        {
            this[index].Detach();
            base.SetItem(index, item);
            item.Parent = owner;
        }
    }

    public class ScopeNode : Node
    {
        internal SnapIn ownSnapIn;
        MmcListView view;

        public ScopeNode() : this(false) { }

        /// <summary>The expand icon is MMC's to draw; this stand-in draws nothing.</summary>
        public ScopeNode(bool hideExpandIcon)
        {
            Children = new ScopeNodeCollection(this);
        }

        public ScopeNodeCollection Children { get; }
        public List<Action> ActionsPaneItems { get; } = new List<Action>();
        public List<ViewDescription> ViewDescriptions { get; } = new List<ViewDescription>();
        public StandardVerbs EnabledStandardVerbs { get; set; }
        public ScopeNode Parent { get; internal set; }

        /// <summary>The snap-in of the tree that the node is in; null outside it.</summary>
        public SnapIn SnapIn { get { return ownSnapIn ?? Parent?.SnapIn; } }

        protected virtual void OnRefresh(AsyncStatus status) { }

        protected virtual void OnAddPropertyPages(PropertyPageCollection propertyPageCollection) { }

        /// <summary>Leaving the tree hides the views shown in that branch, as MMC moves away from them.</summary>
        internal void Detach()
        {
            HideViews();
            Parent = null;
        }

        void HideViews()
        {
            view?.Hide();
            foreach (var child in Children)
                child.HideViews();
        }

        /// <summary>Host's part: the user triggers the action of that name in the actions pane.</summary>
        public void TriggerAction(string name)
        {
            Action.Find(ActionsPaneItems, name).Trigger();
        }

        /// <summary>Host's part: the Refresh verb.</summary>
        public void RefreshVerb()
        {
            RequireVerb(StandardVerbs.Refresh);
            OnRefresh(new AsyncStatus());
        }

        /// <summary>Host's part: MMC asks for the pages of the Properties verb.</summary>
        public PropertyPageCollection CreatePropertyPages()
        {
            RequireVerb(StandardVerbs.Properties);
            var pages = new PropertyPageCollection();
            OnAddPropertyPages(pages);
            return pages;
        }

        /// <summary>Host's part: the node's view, made from its first view description and initialized once.</summary>
        public MmcListView View
        {
            get
            {
                if (view == null && ViewDescriptions.Count > 0)
                    view = MmcListView.Create(this, ViewDescriptions[0]);
                return view;
            }
        }

        void RequireVerb(StandardVerbs verb)
        {
            if ((EnabledStandardVerbs & verb) == 0)
                throw new InvalidOperationException(verb + " is not enabled on " + DisplayName);
        }
    }

    public class ViewDescription
    {
        public string DisplayName { get; set; }
        public Type ViewType { get; set; }
    }

    public class MmcListViewDescription : ViewDescription { }

    public class MmcListViewColumn
    {
        public MmcListViewColumn(string title, int width)
        {
            Title = title;
            Width = width;
        }

        public string Title { get; set; }
        public int Width { get; private set; }

        public void SetWidth(int width)
        {
            Width = width;
        }
    }

    public class SelectionData
    {
        public List<Action> ActionsPaneItems { get; } = new List<Action>();

        /// <summary>What MMC shows of the selection besides its actions; this stand-in draws nothing.</summary>
        public void Update(object selectionObject, bool multiSelection, object helpTopic, object sharedData) { }

        public void Clear()
        {
            ActionsPaneItems.Clear();
        }
    }

    public class MmcListView
    {
        public List<MmcListViewColumn> Columns { get; } = new List<MmcListViewColumn>();
        public MmcListViewMode Mode { get; set; }
        public ResultNodeCollection ResultNodes { get; } = new ResultNodeCollection();
        public ResultNodeCollection SelectedNodes { get; } = new ResultNodeCollection();
        public SelectionData SelectionData { get; } = new SelectionData();
        public ScopeNode ScopeNode { get; private set; }
        public SnapIn SnapIn { get { return ScopeNode.SnapIn; } }

        /// <summary>Host's part: whether the view is the one shown.</summary>
        public bool Shown { get; private set; }

        protected virtual void OnInitialize(AsyncStatus status) { }
        protected virtual void OnShow() { }
        protected virtual void OnHide() { }
        protected virtual void OnSelectionChanged(SyncStatus status) { }
        protected virtual void OnSelectionAction(Action action, AsyncStatus status) { }
        protected virtual void OnRefresh(AsyncStatus status) { }

        /// <summary>Column 0, the rows' names, is there before OnInitialize.</summary>
        internal static MmcListView Create(ScopeNode node, ViewDescription description)
        {
            var view = (MmcListView)Activator.CreateInstance(description.ViewType);
            view.ScopeNode = node;
            view.Columns.Add(new MmcListViewColumn("Name", 200));
            view.OnInitialize(new AsyncStatus());
            return view;
        }

        /// <summary>Host's part: the view becomes the one shown.</summary>
        public void Show()
        {
            if (Shown)
                return;
            Shown = true;
            OnShow();
        }

        /// <summary>Host's part: another view is shown instead.</summary>
        public void Hide()
        {
            if (!Shown)
                return;
            Shown = false;
            SelectedNodes.Clear();
            OnHide();
        }

        /// <summary>Host's part: the user selects these rows.</summary>
        public void Select(IEnumerable<ResultNode> nodes)
        {
            SelectedNodes.Clear();
            foreach (var node in nodes)
                SelectedNodes.Add(node);
            OnSelectionChanged(new SyncStatus());
        }

        /// <summary>Host's part: the user triggers an action of the selection.</summary>
        public void TriggerSelectionAction(string name)
        {
            OnSelectionAction(Action.Find(SelectionData.ActionsPaneItems, name), new AsyncStatus());
        }
    }

    public abstract class PropertyPage
    {
        public string Title { get; set; }
        public Control Control { get; set; }

        protected virtual bool OnApply()
        {
            return true;
        }

        /// <summary>Host's part: OK or Apply on the property sheet.</summary>
        public bool Apply()
        {
            return OnApply();
        }
    }

    public class PropertyPageCollection : Collection<PropertyPage> { }

    /// <summary>What the snap-in shows through MMC's own window.</summary>
    public class MmcConsole
    {
        public DialogResult ShowDialog(Form form)
        {
            return form.ShowDialog();
        }

        public DialogResult ShowDialog(CommonDialog dialog)
        {
            return dialog.ShowDialog();
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SnapInSettingsAttribute : Attribute
    {
        public SnapInSettingsAttribute(string guid)
        {
            Guid = guid;
        }

        public string Guid { get; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
    }

    public abstract class SnapIn
    {
        readonly Queue<System.Action> queued = new Queue<System.Action>();
        ScopeNode rootNode;

        public ScopeNode RootNode
        {
            get { return rootNode; }
            set
            {
                rootNode = value;
                rootNode.ownSnapIn = this;
            }
        }

        public bool IsModified { get; set; }
        public MmcConsole Console { get; } = new MmcConsole();

        /// <summary>Queues the call for the snap-in's thread, whatever thread calls it.</summary>
        public void BeginInvoke(Delegate method, object[] args)
        {
            lock (queued)
                queued.Enqueue(() => method.DynamicInvoke(args));
        }

        protected virtual void OnLoadCustomData(AsyncStatus status, byte[] persistenceData) { }

        protected virtual byte[] OnSaveCustomData(SyncStatus status)
        {
            return null;
        }

        /// <summary>Host's part: a saved console is opened.</summary>
        public void LoadCustomData(byte[] persistenceData)
        {
            OnLoadCustomData(new AsyncStatus(), persistenceData);
        }

        /// <summary>Host's part: the console is saved.</summary>
        public byte[] SaveCustomData()
        {
            return OnSaveCustomData(new SyncStatus());
        }

        /// <summary>Host's part: runs on the calling thread the calls queued so far.</summary>
        public void RunQueuedCalls()
        {
            while (true)
            {
                System.Action call;
                lock (queued)
                {
                    if (queued.Count == 0)
                        return;
                    call = queued.Dequeue();
                }
                call();
            }
        }
    }
}
