/*
 * Opens one duplicates tab per screening group type in the primary workspace and closes it again.
 * The OpenDuplicatesCommand handler takes the screening group type from its event args and looks
 * up an existing view by tab title. If none is found, CreateDuplicatesView builds one and hands
 * the key and row to its presenter. The view is then refreshed and shown. The title from
 * GetTabTitle doubles as the view's ID in Items, so creation, lookup and CloseForm must all build
 * it from the same row.
 */
using System;
using System.Data;
using Qualerex.CompositeUI.Common;
using Qualerex.MassScheduling.Common;
using Qualerex.MassScheduling.Services.Interface;
using Microsoft.Practices.ObjectBuilder;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.WinForms;
using Velneto.RISr2.Lib.LogWriter;
using Velneto.RISr2.r2Common.WorkItemHelper;
using LogManager = Velneto.RISr2.Lib.LogWriter.LogManager;
namespace MassScheduling.Duplicates
{
    class DuplicatesWorkItem : CustomRootMassSchedulingWorkItem
    {
        private const string viewName = "Screening Group Schedule Details:";

        private IDuplicatesData mDataService;
        /// <summary>
        /// The work item's builder injects this service because of the ServiceDependency attribute.
        /// </summary>
        [ServiceDependency]
        public IDuplicatesData DataService
        {
            get { return mDataService; }
            set { mDataService = value; }
        }
        #region workitem startup
        protected override void OnRunStarted()
        {
            if (Logger.IsDebugEnabled) Logger.Debug(string.Format("DuplicatesWorkItem.RunStarted()"));
            base.OnRunStarted();
        }
        #endregion

        #region creation of the search form

        /// <summary>
        /// The view is registered in Items under the title as its ID, which is what Items.Get
        /// searches by later. A row that is not a MASS_SCREENING_GROUP_TYPERow reaches the
        /// presenter as null.
        /// </summary>
        public DuplicatesView CreateDuplicatesView(decimal screeningGroupTypeKey, DataRow screeningGroupTypeRow)
        {
            if (Logger.IsDebugEnabled) Logger.Debug(string.Format("DuplicatesWorkItem.CreateDuplicatesView"));
            string title = GetTabTitle(screeningGroupTypeRow);
            //Create the view as a new tab
            DuplicatesView duplicatesView = Items.AddNew<DuplicatesView>(title);
            // Setting the tab smart part title makes the tab caption match the ID the view is
            // stored under.
            ISmartPartInfo spInfo = duplicatesView.GetSmartPartInfo(typeof(TabSmartPartInfo));
            spInfo.Title = title;
            if (Logger.IsDebugEnabled) Logger.Debug(string.Format("DuplicatesWorkItem.CreateDuplicatesView title = {0}", title));
            duplicatesView.Presenter.ScreeningGroupTypeKey = screeningGroupTypeKey;
            duplicatesView.Presenter.ScreeningGroupTypeRow = screeningGroupTypeRow as Velneto.RISr2.Datastore.WebReference.MassScreeningType.MASS_SCREENING_GROUP_TYPERow;

            return duplicatesView;
        }
        #endregion creation of the search form

        #region Misc. commands

        [CommandHandler("OpenDuplicatesCommand")]
        public void Action_OpenDuplicatesScreen(object sender, EventArgs e)
        {
            if (Logger.IsDebugEnabled) Logger.Debug(string.Format("DuplicatesWorkItem.Action_OpenDuplicatesScreen()"));
            // Commands raised with any other event args type are ignored, since no screening group
            // type can be read from them.
            ScreeningGroupEventArgs sgEventArgs = e as ScreeningGroupEventArgs ;
            if (sgEventArgs == null)
            {
                if (Logger.IsDebugEnabled) Logger.Debug(string.Format("DuplicatesWorkItem.Action_OpenDuplicatesScreen() sgEventArgs is null!!"));
                return;
            }
            else
            {
                if (Logger.IsDebugEnabled) Logger.Debug(string.Format("DuplicatesWorkItem.Action_OpenDuplicatesScreen() sgEventArgs.ScreeningGroupTypeKey = {0}", sgEventArgs.ScreeningGroupTypeKey));
            }

            //check if we already have a view for this screening group type
            DuplicatesView duplicatesView = Items.Get<DuplicatesView>(GetTabTitle(sgEventArgs.ScreeningGroupTypeRow));
            // Reusing a found view keeps a screening group type to a single tab instead of opening
            // duplicates of it.
            if (duplicatesView == null)
            {
                if (Logger.IsDebugEnabled) Logger.Debug(string.Format("DuplicatesWorkItem.Action_OpenDuplicatesScreen() duplicatesView  is null! Creating a new View with Screen_Group_Key = {0} and Screen_Group_name = {1}", 0, 0));
                duplicatesView = CreateDuplicatesView(sgEventArgs.ScreeningGroupTypeKey, sgEventArgs.ScreeningGroupTypeRow);
            }

            // The refresh runs on every open, so a reused tab also reloads its data.
            duplicatesView.RefreshData();
            duplicatesView.Presenter.View = duplicatesView;
            Workspaces[WorkspaceNames.PrimaryWorkspace].Show(duplicatesView);
        }
        private static string GetTabTitle(DataRow row)
        {
            Velneto.RISr2.Datastore.WebReference.MassScreeningType.MASS_SCREENING_GROUP_TYPERow screeningGroupTypeRow = row as Velneto.RISr2.Datastore.WebReference.MassScreeningType.MASS_SCREENING_GROUP_TYPERow;
            // A missing or wrongly typed row gives an empty description, so all such rows share
            // one title and therefore one tab.
            if (screeningGroupTypeRow == null)
            {
                if (Logger.IsDebugEnabled) Logger.Debug(string.Format("DuplicatesWorkItem.GetTabTitle()"));
            }

            // Only the format string is translated and the description is inserted as is. For
            // example, the description "Mammo" gives "Duplicates for screen group type: Mammo" in
            // the current language.
            return string.Format(Velneto.RISr2.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Duplicates for screen group type: {0}"), screeningGroupTypeRow == null ? string.Empty : screeningGroupTypeRow.DESCRIPTION);
        }
        /// <summary>
        /// The tab is found from the work item's own ScreeningGroupTypeRow property rather than a
        /// parameter, so that row must produce the same title the view was created under.
        /// </summary>
        public void CloseForm()
        {
            //find the relevant tab and close it 
            string tabTitle = GetTabTitle(this.ScreeningGroupTypeRow);
            if (Logger.IsDebugEnabled) Logger.Debug(string.Format("DuplicatesWorkItem.CloseForm() with title = {0}", tabTitle));

            DuplicatesView duplicatesViewToClose = Items.Get<DuplicatesView>(tabTitle);

            Workspaces[WorkspaceNames.PrimaryWorkspace].Close(duplicatesViewToClose);
        }
        #endregion Misc. commands
        /// <summary>
        /// One static logger serves every instance, which lets the static GetTabTitle log as well.
        /// </summary>
        public static readonly log4net.ILog Logger = LogManager.GetCachedLogger("Vue RIS");
    }
}
