// The shell's part for the Duplicates module and no more: the datastore, the root work item with
// its services and primary workspace, the module loaded, and a menu that raises
// OpenDuplicatesCommand for each screening group type.
using System;
using System.IO;
using System.Windows.Forms;
using MassScheduling.Duplicates;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.WinForms;
using Qualerex.MassScheduling.Common;
using Qualerex.MassScheduling.Services;
using Qualerex.MassScheduling.Services.Interface;
using Velneto.RISr2.Datastore.WebReference.MassScreeningType;
using Velneto.RISr2.r2Common.WorkItemHelper;

namespace MassScheduling.Shell
{
    /// <summary>
    /// The constructor's order matters: the database and services must exist before the module
    /// loads, and the module must be loaded before the menu can raise its command.
    /// </summary>
    public class ShellForm : Form
    {
        public readonly WorkItem RootWorkItem = new WorkItem();
        public readonly TabWorkspace Workspace = new TabWorkspace { Dock = DockStyle.Fill };
        public readonly ToolStripMenuItem DuplicatesMenu = new ToolStripMenuItem("Duplicates");

        /// <summary>
        /// Makes the database from duplicates.sql when the file is missing.
        /// </summary>
        public ShellForm(string database, decimal userId)
        {
            // The database argument is a file path, so "duplicates.db" gives "Data
            // Source=duplicates.db".
            string connectionString = "Data Source=" + database;
            DuplicatesData data = new DuplicatesData(connectionString);
            // A new database gets its schema from duplicates.sql in the application folder before
            // the screening group types are read below.
            if (!File.Exists(database))
                data.Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "duplicates.sql")));
            // Services and the primary workspace are registered before the module is built up, so
            // they are on the root work item when it loads.
            RootWorkItem.Services.Add<IDuplicatesData>(data);
            RootWorkItem.Services.Add<IAdminGroupsService>(new AdminGroupsService(connectionString, userId));
            RootWorkItem.Workspaces.Add(Workspace, WorkspaceNames.PrimaryWorkspace);
            RootWorkItem.BuildUp(new DuplicatesModuleInit()).Load();

            foreach (MASS_SCREENING_GROUP_TYPERow type in data.GetScreeningGroupTypes().Rows)
            {
                // Each pass makes its own args, so each menu delegate captures its own group type,
                // not the last one.
                ScreeningGroupEventArgs args = new ScreeningGroupEventArgs { ScreeningGroupTypeKey = type.SCREEN_GROUP_TYPE_KEY, ScreeningGroupTypeRow = type };
                // The command is looked up by name at click time, so a module loaded earlier must
                // have registered it.
                DuplicatesMenu.DropDownItems.Add(type.DESCRIPTION, null, delegate { RootWorkItem.Commands["OpenDuplicatesCommand"].Execute(args); });
            }
            // Added after the fill-docked workspace, the menu strip is docked first and the
            // workspace fills the area below it.
            MainMenuStrip = new MenuStrip();
            MainMenuStrip.Items.Add(DuplicatesMenu);
            Controls.Add(Workspace);
            Controls.Add(MainMenuStrip);
            Text = "Mass Scheduling";
            Width = 1000;
            Height = 700;
        }

        [STAThread]
        public static void Main(string[] args)
        {
            // Defaults are "duplicates.db" and user 1, and a second argument that is not a number
            // makes decimal.Parse throw.
            Application.Run(new ShellForm(args.Length > 0 ? args[0] : "duplicates.db", args.Length > 1 ? decimal.Parse(args[1]) : 1));
        }
    }
}
