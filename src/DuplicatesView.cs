/*
 * Shows the duplicate patients of one screening group type in a filterable, sortable grid and lets
 * the user remove selected patients from their screening groups. Loading and removal go through
 * the injected Presenter, and the view implements IUserNotification with MessageBoxCS dialogs.
 * InitData must run before the control loads, because loading calls GetDuplicates, which reads the
 * type key and row set there. The grid is reloaded when the control loads, on every visibility
 * change and after a removal that returns true. Each reload renumbers the "#" column and
 * re-evaluates whether the remove button is enabled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.ObjectBuilder;
using Velneto.RISr2.Lib.util;
using Velneto.RISr2.r2Common.Utils;
using Microsoft.Practices.CompositeUI.WinForms;
using Infragistics.Win.UltraWinGrid;
using Velneto.RISr2.r2Common.Controls;
using Velneto.RISr2.Datastore.WebReference;
using Qualerex.CompositeUI.Common;
using Velneto.RISr2.r2Common.ControlIntercept;
using Velneto.RISr2.UI.Utils;
using Velneto.RISr2.Datastore.WebReference.MassSchedulingFilterGroups;
using Velneto.RISr2.Datastore.WebReference.MassScreeningType;
using Infragistics.Win;



namespace MassScheduling.Duplicates
{
    [SmartPart()]
    public partial class DuplicatesView : UserControl, ISmartPartInfoProvider, IUserNotification
    {
        /// <summary>
        /// CompositeUI creates a new presenter for this view when the view is built and injects it
        /// here, and every method below assumes it is set.
        /// </summary>
        [CreateNew()]
        public DuplicatesPresenter Presenter
        {
            get;
            set;
        }

        private WorkItem parentWorkItem;
        public DuplicatesView()
        {
            InitializeComponent();
            // The wrapper needs toolTipMgr, which exists only after InitializeComponent, and
            // GenerateToolTips adds through it during Load.
            toolTips = new Velneto.RISr2.r2Common.Controls.UltraToolTipR2(toolTipMgr);
        } // DuplicatesView

        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            return infoProvider.GetSmartPartInfo(smartPartInfoType);
        }

        public WorkItem ParentWorkItem
        {
            get { return parentWorkItem; }
            set { parentWorkItem = value; }
        }

        public string Title
        {
            get
            {
                return tabSmartPartInfo1.Title;
            }
        }

        /// <summary>
        /// Must be called before the control's Load event, since PopulateDuplicatesGrid passes
        /// these values to the data service through the presenter.
        /// </summary>
        public void InitData(decimal screeningGroupTypeKey, DataRow screeningGroupTypeRow)
        {
            if (DuplicatesWorkItem.Logger.IsDebugEnabled)
                DuplicatesWorkItem.Logger.Debug(string.Format("DuplicatesView.InitData()"));

            Presenter.ScreeningGroupTypeKey = screeningGroupTypeKey;
            // A row of any other type leaves the property null, and GetDuplicates then
            // dereferences it for DUPLICATE_VIEW_NAME.
            Presenter.ScreeningGroupTypeRow = screeningGroupTypeRow as MASS_SCREENING_GROUP_TYPERow;
        }

        private void DuplicatesView_Load(object sender, EventArgs e)
        {
            if (DuplicatesWorkItem.Logger.IsDebugEnabled)
                DuplicatesWorkItem.Logger.Debug(string.Format("DuplicatesView_Load"));

            this.BackColor = ColourManager.getInstance().BackColour;

            btnClose.Text = GUIIntercept.ApplyTranslation("Close");
            PopulateDuplicatesGrid();
            GenerateToolTips();
            // Called with null arguments to set the remove button from the empty selection left by
            // PopulateDuplicatesGrid, which disables it.
            ugDuplicatesList_AfterSelectChange(null, null);

        } // DuplicatesView_Load

        private void PopulateDuplicatesGrid()
        {
            if (DuplicatesWorkItem.Logger.IsDebugEnabled)
                DuplicatesWorkItem.Logger.Debug(string.Format("DuplicatesView.PopulateDuplicatesGrid()"));

            int vipCount;

            // The VIP count is discarded here, and only RefreshList writes it into the group box
            // title.
            Presenter.GetDuplicates(out vipCount);

            bsDuplicates.DataSource = Presenter.Duplicates;

            this.ugDuplicatesList.DataSource = bsDuplicates;

            // change the display layout to suit the UI needs
            this.ugDuplicatesList.DisplayLayout.Bands[0].PerformAutoResizeColumns(false, PerformAutoSizeType.AllRowsInBand);

            UtilsLib.ModifyGridHeaders(ref ugDuplicatesList, true);

            foreach (UltraGridColumn col in this.ugDuplicatesList.DisplayLayout.Bands[0].Columns)
                col.PerformAutoResize();

            this.ugDuplicatesList.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
            // Start with no selected or active row, so the button state follows only selections
            // the user makes.
            this.ugDuplicatesList.Selected.Rows.Clear();
            this.ugDuplicatesList.ActiveRow = null;

            NumberGrid();

            // Filtering and sorting change which rows are visible and their order, so both events
            // renumber the "#" column.
            EventHelper.RegisterEvent(this.ugDuplicatesList, "AfterRowFilterChanged", new AfterRowFilterChangedEventHandler(this.ugDuplicatesList_AfterRowFilterChanged));
            EventHelper.RegisterEvent(this.ugDuplicatesList, "AfterSortChange", new BandEventHandler(this.ugDuplicatesList_AfterSortChange));


            if (DuplicatesWorkItem.Logger.IsDebugEnabled)
                DuplicatesWorkItem.Logger.Debug(string.Format("DuplicatesView.PopulateDuplicatesGrid() finished"));

        } // PopulateDuplicatesGrid

        private void GenerateToolTips()
        {
            toolTips.AddToolTip(btnClose, "Close", "Close the Duplicates View");
            toolTips.AddToolTip(btnRemovePatientsFromGroup, "Remove from Group", "Remove the highlighted patients from the highlighted groups.");
        } // GenerateToolTips

        /// <summary>
        /// Writes a running number into the "#" cell of each row not filtered out, in the grid's
        /// current row order, so the data must contain a "#" column. For rows A, B and C with B
        /// filtered out, A gets 1 and C gets 2, and B keeps whatever value it held.
        /// </summary>
        private void NumberGrid()
        {
            int _rowNumber = 1;

            foreach (UltraGridRow row in ugDuplicatesList.Rows)
            {
                if (!row.IsFilteredOut)
                {
                    row.Cells["#"].Value = _rowNumber;
                    _rowNumber++;
                }
            }
        }

        /// <summary>
        /// Number the grid again.
        /// </summary>
        private void ugDuplicatesList_AfterRowFilterChanged(object sender, AfterRowFilterChangedEventArgs e)
        {
            NumberGrid();
        }

        private void ugDuplicatesList_AfterSortChange(object sender, BandEventArgs e)
        {
            NumberGrid();
        }

        private void ugDuplicatesList_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            if (DuplicatesWorkItem.Logger.IsDebugEnabled)
                DuplicatesWorkItem.Logger.Debug(string.Format("DuplicatesView.ugDuplicatesList_AfterSelectChange()"));

            bool enableRemoveButton = false;
            List<DataRow> selectedRows = new List<DataRow>();
            foreach (UltraGridRow row in ugDuplicatesList.Selected.Rows)
            {
                if (row is UltraGridFilterRow) // The filter row has no data row
                    continue;
                // The grid is bound through bsDuplicates to a DataTable, so each data row's list
                // object is a DataRowView.
                DataRow dr = (row.ListObject as DataRowView).Row;
                selectedRows.Add(dr);
            }

            // For example, three selected rows with one scheduled give 1 against 3, so the button
            // is enabled, while two selected rows that are both scheduled give 2 against 2, so it
            // is disabled.
            int scheduledPatientsCount = Presenter.ScheduledPatientsCount(selectedRows);
            // With nothing selected, or only the skipped filter row, both counts are 0, so this
            // branch also covers those selections.
            if (scheduledPatientsCount == selectedRows.Count)
            {// All selected rows are scheduled
                enableRemoveButton = false;
            }
            else if (ugDuplicatesList.Selected.Rows.Count > 0)
            {
                enableRemoveButton = true;
            }
            btnRemovePatientsFromGroup.Enabled = enableRemoveButton;
            }

        private void btnClose_Click(object sender, EventArgs e)
        {
            if (DuplicatesWorkItem.Logger.IsDebugEnabled)
                DuplicatesWorkItem.Logger.Debug(string.Format("DuplicatesView.btnClose_Click()"));

            Presenter.CloseForm();
            }

        /// <summary>
        /// Turns on the filter row, whose selection the two selection loops skip, and single-column
        /// sorting by header click.
        /// </summary>
        private void ugDuplicatesList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
                {
            e.Layout.Bands[0].Override.AllowRowFiltering = DefaultableBoolean.True;
            e.Layout.Override.FilterUIType = FilterUIType.FilterRow;
            e.Layout.Override.HeaderClickAction = HeaderClickAction.SortSingle;
            e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
                }

        private void btnRemovePatientsFromGroup_Click(object sender, EventArgs e)
        {
            if (DuplicatesWorkItem.Logger.IsDebugEnabled)
                DuplicatesWorkItem.Logger.Debug(string.Format("DuplicatesView.btnRemovePatientsFromGroup_Click()"));

            List<DataRow> rowsToRemove = new List<DataRow>();
                foreach (UltraGridRow row in ugDuplicatesList.Selected.Rows)
            {
                if (row is UltraGridFilterRow) // The filter row has no data row
                    continue;
                DataRow dr = (row.ListObject as DataRowView).Row;
                rowsToRemove.Add(dr);
            }
            // A false result means no group was touched, so the list is left as it is.
            if(Presenter.RemovePatientsFromGroups(rowsToRemove))
            {
                this.RefreshList();
        }
        }

        /// <summary>
        /// Public entry point for reloading, and it does the same as RefreshList.
        /// </summary>
        public void RefreshData()
        {
            this.RefreshList();
        }

        /// <summary>
        /// Picks the group box caption from the VIP count: 0 gives the plain title, 1 the singular
        /// sentence, and 3 formats the plural sentence as "There are 3 hidden lines...".
        /// </summary>
        private void UpdateListTitle(int iVIPCount)
        {
            if (DuplicatesWorkItem.Logger.IsDebugEnabled)
                DuplicatesWorkItem.Logger.Debug(string.Format("DuplicatesView.UpdateListTitle(), iVIPCount = {0}", iVIPCount));

            string text;
            if (iVIPCount > 0)
            {
                if (iVIPCount == 1)
                {
                    text = GUIIntercept.ApplyTranslation("Duplicate Patients - There is one hidden line containing a VIP Patinet.");
                    ugbPatientList.Text = text;
                }
                else
                {
                    text = GUIIntercept.ApplyTranslation("Duplicate Patients - There are {0} hidden lines containing at least one VIP Patient.");
                    ugbPatientList.Text = string.Format(text, iVIPCount);
                }
            }
            else
            {
                text = GUIIntercept.ApplyTranslation("Duplicate Patients");
                ugbPatientList.Text = text;
            }
        }

        /// <summary>
        /// Unlike PopulateDuplicatesGrid, this also updates the title with the new VIP count and
        /// re-evaluates the remove button against whatever selection survives the rebind.
        /// </summary>
        private void RefreshList()
        {
            if (DuplicatesWorkItem.Logger.IsDebugEnabled)
                DuplicatesWorkItem.Logger.Debug(string.Format("DuplicatesView.RefreshList()"));

            int vipCount;
        Presenter.GetDuplicates(out vipCount);

            UpdateListTitle(vipCount);

        bsDuplicates.DataSource = Presenter.Duplicates;
            ugDuplicatesList.DataSource = bsDuplicates;
            NumberGrid();

            ugDuplicatesList_AfterSelectChange(null, null);
        }

        #region IUserNotification Members

        public void UserNotification(string body)
        {
            MessageBoxCS.Show(body);
        }

        public void UserNotification(string title, string body)
        {
            MessageBoxCS.Show(body, title, false);
        }

        public DialogResult UserNotification(string title, string body, MessageBoxButtons buttons, MessageBoxIcon icon, bool localize)
        {
            return MessageBoxCS.Show(body, title, buttons, icon, localize);
        }

        /// <summary>
        /// Captions and values are paired by index, so buttonsValues must have at least as many
        /// entries as buttonsCaptions.
        /// </summary>
        public string UserNotification(string title, string message, string[] buttonsCaptions, string[] buttonsValues)
        {
            MessageBoxCS msb = new MessageBoxCS();
            for (int i = 0; i < buttonsCaptions.Length; i++)
            {
                msb.AddButton(buttonsCaptions[i], buttonsValues[i]);
            }
            msb.Text = message;
            msb.Caption = title;

            return msb.Show();
        }
        #endregion

        /// <summary>
        /// Runs on every visibility change, whether the control is being shown or hidden, so each
        /// one queries the data service again.
        /// </summary>
        private void DuplicatesView_VisibleChanged(object sender, EventArgs e)
            {
            RefreshList();
        }

        } // class DuplicatesView
} // namespace MassScheduling.Duplicates
