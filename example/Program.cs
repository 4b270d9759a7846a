// The one short example that plays MMC's part for the stand-in of the MMC API
// (stubs/Microsoft.ManagementConsole): `mono bin/mmc.exe bin/dmscfg.dll` loads the snap-in and runs the
// steps that it reads from standard input, one a line, printing the result of each (the README lists
// them). An exception from snap-in code prints as "error: ..." and the host goes on, as MMC does. Before
// and after each step it runs the calls queued by then.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.ManagementConsole;

static class Program
{
    /// <summary>
    /// The loaded snap-in, shared by every step.
    /// </summary>
    static SnapIn snapIn;
    /// <summary>
    /// The view last shown by a "show" step; it is null until then, and it is the target of
    /// "select" and PrintView.
    /// </summary>
    static MmcListView shown;

    /// <summary>
    /// WinForms dialogs such as the property sheet need a single-threaded apartment.
    /// </summary>
    [STAThread]
    static void Main(string[] args)
    {
        // Exactly one type in the assembly must carry SnapInSettingsAttribute; Single throws if
        // there are none or several.
        Type type = Assembly.LoadFrom(args[0]).GetTypes().Single(t => t.IsDefined(typeof(SnapInSettingsAttribute), false));
        snapIn = (SnapIn)Activator.CreateInstance(type);
        string line;
        // Reads steps until the end of input.
        while ((line = Console.ReadLine()) != null)
        {
            // Each call is wrapped on its own, so a failure in the queued calls before a step
            // still lets the step run.
            Run(snapIn.RunQueuedCalls);
            // Trim removes surrounding spaces and any trailing '\r' before the step is parsed.
            Run(() => Step(line.Trim()));
            Run(snapIn.RunQueuedCalls);
        }
    }

    static void Run(System.Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            // GetBaseException gives the innermost exception, so a failure inside a queued call
            // wrapped by DynamicInvoke prints its own message rather than the wrapper's.
            Console.WriteLine("error: " + e.GetBaseException().Message);
        }
    }

    static void Step(string line)
    {
        // Both splits are limited to two parts: "do / Connect to Server…" gives the step "do",
        // args[0] "/" and args[1] "Connect to Server…", so the last argument keeps its spaces.
        string[] words = line.Split(new[] { ' ' }, 2);
        // With no arguments args is empty, so a step that needs one throws and the error is
        // printed.
        string[] args = words.Length > 1 ? words[1].Split(new[] { ' ' }, 2) : new string[0];
        switch (words[0])
        {
            case "open":
                snapIn.LoadCustomData(File.ReadAllBytes(args[0]));
                Console.WriteLine("ok");
                break;
            case "save":
                File.WriteAllBytes(args[0], snapIn.SaveCustomData());
                // Prints the flag before clearing it, because a saved console is no longer
                // modified.
                Console.WriteLine("IsModified: " + snapIn.IsModified);
                snapIn.IsModified = false;
                break;
            case "tree":
                PrintTree(snapIn.RootNode, "");
                break;
            case "do":
                Find(args[0]).TriggerAction(args[1]);
                Console.WriteLine("ok");
                break;
            case "refresh":
                Find(args[0]).RefreshVerb();
                Console.WriteLine("ok");
                break;
            case "props":
                ShowProperties(Find(args[0]));
                break;
            case "show":
                // View builds and initializes the view on first use, and returns null for a node
                // with no view descriptions.
                MmcListView view = Find(args[0]).View;
                // Switching to another view hides the old one first. Showing the same view again
                // keeps its selection, because Show does nothing on a view that is already shown.
                if (shown != view)
                    shown?.Hide();
                shown = view;
                shown.Show();
                PrintView();
                break;
            case "select":
                // Names are comma-separated, and each matches the first row with that DisplayName;
                // an unknown name throws ArgumentException.
                shown.Select(args[0].Split(',').Select(name => shown.ResultNodes.FirstOrDefault(row => row.DisplayName == name)
                                                                 ?? throw new ArgumentException("no row " + name)));
                // A second argument triggers that selection action; without one, the actions
                // offered for the selection are listed.
                if (args.Length > 1)
                    shown.TriggerSelectionAction(args[1]);
                else
                    Console.WriteLine("actions: " + string.Join(", ", shown.SelectionData.ActionsPaneItems.Select(a => a.DisplayName)));
                // Runs queued calls now so that their effect shows in the view printed next.
                snapIn.RunQueuedCalls();
                PrintView();
                break;
            case "wait":
                // Seconds are parsed with the invariant culture, so "0.5" means half a second in
                // any locale.
                DateTime end = DateTime.Now.AddSeconds(double.Parse(args[0], CultureInfo.InvariantCulture));
                while (DateTime.Now < end)
                {
                    // Polls the queue every 50 ms until the time is up.
                    snapIn.RunQueuedCalls();
                    Thread.Sleep(50);
                }
                PrintView();
                break;
            default:
                throw new ArgumentException("unknown step: " + line);
        }
    }

    /// <summary>PATH: the node names from the root's children down, joined by '/'; "/" is the root.</summary>
    static ScopeNode Find(string path)
    {
        // Starts at the root. Empty segments are dropped, so "/" and "" return the root, and "a/b"
        // is child b of root child a.
        ScopeNode node = snapIn.RootNode;
        foreach (string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            node = node.Children.FirstOrDefault(child => child.DisplayName == name) ?? throw new ArgumentException("no node " + path);
        return node;
    }

    static string Row(Node node)
    {
        // Image index first, then name and sub items: a node with index 2, name a and sub items x
        // and y prints "2 a | x | y".
        return node.ImageIndex + " " + string.Join(" | ", new[] { node.DisplayName }.Concat(node.SubItemDisplayNames));
    }

    static void PrintTree(ScopeNode node, string indent)
    {
        // After the node's action names in brackets, its children are printed two spaces further
        // in.
        Console.WriteLine(indent + Row(node) + " [" + string.Join(", ", node.ActionsPaneItems.Select(a => a.DisplayName)) + "]");
        foreach (ScopeNode child in node.Children)
            PrintTree(child, indent + "  ");
    }

    static void PrintView()
    {
        // Prints nothing when no view has been shown or the last one shown was hidden.
        if (shown == null || !shown.Shown)
            return;
        Console.WriteLine(string.Join(" | ", shown.Columns.Select(column => column.Title)));
        // Scope children are printed before the view's result rows.
        foreach (ScopeNode child in shown.ScopeNode.Children)
            Console.WriteLine(Row(child));
        foreach (ResultNode row in shown.ResultNodes)
            Console.WriteLine(Row(row));
    }

    /// <summary>The property sheet: a tab a page, OK applies every page.</summary>
    static void ShowProperties(ScopeNode node)
    {
        // Throws if the node does not enable the Properties verb; Run prints the error.
        PropertyPageCollection pages = node.CreatePropertyPages();
        using (Form sheet = new Form { Text = node.DisplayName + " Properties", ClientSize = new Size(340, 220) })
        {
            TabControl tabs = new TabControl { Location = new Point(8, 8), Size = new Size(324, 170) };
            foreach (PropertyPage page in pages)
            {
                TabPage tab = new TabPage(page.Title);
                // Each page's control is placed on its own tab, in page order.
                tab.Controls.Add(page.Control);
                tabs.TabPages.Add(tab);
            }
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(170, 188) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(255, 188) };
            sheet.Controls.AddRange(new Control[] { tabs, ok, cancel });
            sheet.AcceptButton = ok;
            sheet.CancelButton = cancel;
            // Pages are applied only on OK, in order, and Apply's return value is not used.
            DialogResult result = sheet.ShowDialog();
            if (result == DialogResult.OK)
                foreach (PropertyPage page in pages)
                    page.Apply();
            // Prints the dialog result, OK or Cancel.
            Console.WriteLine(result);
        }
    }
}
