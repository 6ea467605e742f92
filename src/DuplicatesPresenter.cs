using System;
using System.Collections.Generic;
using Microsoft.Practices.CompositeUI;
using Velneto.RISr2.Datastore.WebReference.MassScreeningType;
using System.Data;
using Velneto.RISr2.Datastore.WebReference.MassSchedulingFilterGroups;
using Qualerex.CompositeUI.Common;
using System.Windows.Forms;
using Velneto.RISr2.r2Common.ControlIntercept;
using Qualerex.MassScheduling.Services.Interface;

namespace MassScheduling.Duplicates
{
    /// <summary>
    /// Presenter for the duplicates tab. It loads duplicate patients for one screening group type
    /// and removes the selected rows from their screening groups under a per-group lock.
    /// </summary>
    public class DuplicatesPresenter: Controller
    {
        public decimal ScreeningGroupTypeKey { get; set; }
        public MASS_SCREENING_GROUP_TYPERow ScreeningGroupTypeRow { get; set; }
        public DataTable Duplicates { get; set; }

        [ServiceDependency] 
        public IDuplicatesData DataService { get; private set; }

        /// <summary>
        /// ScreeningGroupTypeRow must be set before this call, since its DUPLICATE_VIEW_NAME
        /// chooses the view to query. vipCount returns the number of lines the service left out
        /// because they hold a VIP patient.
        /// </summary>
        public void GetDuplicates(out int vipCount)
        {
            if (DuplicatesWorkItem.Logger.IsDebugEnabled)
                DuplicatesWorkItem.Logger.Debug(string.Format("DuplicatesPresenter.GetDuplicates()"));

            Duplicates = DataService.GetDuplicatesPatientsByScreenGroupType(ScreeningGroupTypeKey, out vipCount, ScreeningGroupTypeRow.DUPLICATE_VIEW_NAME);

            if (DuplicatesWorkItem.Logger.IsDebugEnabled)
                DuplicatesWorkItem.Logger.Debug(string.Format("DuplicatesPresenter.GetDuplicates finished(), vipCount = {0}", vipCount));
        }

        [ServiceDependency]
        public IAdminGroupsService AdminGroupsService { get; set; }

        public IUserNotification View { get; set; }

        public void CloseForm()
        {
            if (DuplicatesWorkItem.Logger.IsDebugEnabled)
                DuplicatesWorkItem.Logger.Debug(string.Format("DuplicatesPresenter.CloseForm()"));

            DuplicatesWorkItem wi = base.WorkItem as DuplicatesWorkItem;
            if (wi == null)
            {
                DuplicatesWorkItem.Logger.Debug(string.Format("DuplicatesPresenter.CloseForm() WorkItem is null!!"));
                return;
            }            

            // The work item finds the view by the title made from this type row
            wi.ScreeningGroupTypeRow = ScreeningGroupTypeRow;
            wi.CloseForm();
        }

        /// <summary>
        /// Removes the given rows from a single screening group. The caller holds the lock on that
        /// group.
        /// </summary>
        public void RemoveDuplicatesFromScreeningGroup(decimal dScreeningGroupKey, List<DataRow> patientsRows)
        {
            if (DuplicatesWorkItem.Logger.IsDebugEnabled)
            {
                DuplicatesWorkItem.Logger.Debug(string.Format("DuplicatesPresenter.RemoveDuplicatesFromScreeningGroup() dScreeningGroupKey = {0}, patientsRows.Count = {1}",
                    dScreeningGroupKey,
                    patientsRows.Count));
            }

            DataService.RemovePatientFromScreeningGroup(dScreeningGroupKey, patientsRows);

        }

        public string GroupName(decimal screeningGroupKey)
        {
            MM_SCREEN_GROUPRow screeningGroupRow = DataService.GetGroup(screeningGroupKey);
            if (screeningGroupRow != null)
                return screeningGroupRow.NAME;

            // An unknown key gives an empty name, so the lock warning still shows, just without a
            // group name.
            return string.Empty;
        }

        /// <summary>
        /// Counts the rows whose SCHEDULED column is exactly "Y". Any other value counts as not
        /// scheduled. For example, rows marked Y, N, Y give 2.
        /// </summary>
        public int ScheduledPatientsCount(List<DataRow> selectedRows)
        {
            int count = 0;
            for(int i=0; i< selectedRows.Count;i++)
            {
                if (((string)selectedRows[i]["SCHEDULED"]) == "Y")
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Returns false when the duplicates view has no screen_group_key or the user declines the
        /// scheduled-patients prompt. Otherwise it returns true even if some groups were skipped
        /// because another user holds them, and the caller then refreshes the list.
        /// </summary>
        public bool RemovePatientsFromGroups(List<DataRow> rowsToRemove)
        {
            if (DuplicatesWorkItem.Logger.IsDebugEnabled)
            {
                DuplicatesWorkItem.Logger.Debug(string.Format("DuplicatesPresenter.RemovePatientsFromGroups() rowsToRemove.Count = {0}",
                    rowsToRemove.Count));
            }

            // Groups the rows by screen group, so each group is locked and unlocked once however
            // many patients it holds. For example, rows in groups 5, 7 and 5 give two entries: 5
            // with two rows and 7 with one row.
            Dictionary<decimal, List<DataRow>> screeningGroupToPatients = new Dictionary<decimal, List<DataRow>>();

            // Draw the dictionary of key := (screenGroupKey) ,value := List of Patients from this screen group
            foreach (DataRow dr in rowsToRemove)
            {

                // Make sure that the screen group is the the datatable
                if (!dr.Table.Columns.Contains("screen_group_key"))
                {
                    string message = string.Format("Configuration error - duplicates view ({0}) does not contain screen_group_key", ScreeningGroupTypeRow.DUPLICATE_VIEW_NAME);
                    DuplicatesWorkItem.Logger.Error(message);
                    View.UserNotification(message);
                    return false;
                }

                decimal screeningGroupKey = decimal.Parse(dr["screen_group_key"].ToString());
                decimal patientKey = decimal.Parse(dr["person_key"].ToString());
                
                // A group key is added the first time it is seen. Later rows for the same key go
                // onto the same list.
                if (!screeningGroupToPatients.ContainsKey(screeningGroupKey))
                {
                    screeningGroupToPatients[screeningGroupKey] = new List<DataRow>();
                }
                screeningGroupToPatients[screeningGroupKey].Add(dr);

            }

            if (DuplicatesWorkItem.Logger.IsDebugEnabled)
            {
                DuplicatesWorkItem.Logger.Debug(string.Format("DuplicatesPresenter.RemovePatientsFromGroups(), AdminGroupsService.UserID = {0}", AdminGroupsService.UserID));
            }

            // The prompt runs once for the whole selection and before any group is locked.
            // Declining it leaves every group untouched.
            if (ScheduledPatientsCount(rowsToRemove) > 0)
            {
                DialogResult removeClaimPatientsResult = View.UserNotification(
                    "Warning",
                    "Only patients that were not scheduled will be removed from selected screeninbg groups. Do you want to continue?",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    true);

                if (removeClaimPatientsResult != DialogResult.Yes)
                {
                    return false;
                }                
            }


            // Foreach group in the dictionary - remove related patients.
            // Two cases: 
            //  A) If the group is locked by user - remove without unlocking
            //  B) If the group is not locked by current user, lock it, remove patients and unlock after remove
            // For each group we need to remove it's relevant patients and update the duplicates lists
            foreach (KeyValuePair<decimal, List<DataRow>> screeningGroup in screeningGroupToPatients)
            {
                if (DuplicatesWorkItem.Logger.IsDebugEnabled)
                    DuplicatesWorkItem.Logger.Debug(string.Format("DuplicatesPresenter.RemovePatientsFromGroups(). screeingGroup.Key = {0}",
                        screeningGroup.Key));
                // If the current user already holds this group's lock in another window, the
                // removal goes ahead without re-locking. The lock is also not released, so that
                // other window keeps its lock.
                if (DataService.CheckUserLockedMassSchedulingGroup(screeningGroup.Key, AdminGroupsService.UserID))
                {// User is locking the group in another window
                    if (DuplicatesWorkItem.Logger.IsDebugEnabled)
                        DuplicatesWorkItem.Logger.Debug(string.Format("DuplicatesPresenter.RemovePatientsFromGroups(), group is locked by current user"));
                    RemoveDuplicatesFromScreeningGroup(screeningGroup.Key, screeningGroup.Value);
                }
                else
                {
                    // A false result means another user holds the group. That group is skipped and
                    // the loop moves on to the rest.
                    bool groupLocked = AdminGroupsService.LockMassSchedulingGroup(screeningGroup.Key, AdminGroupsService.UserID);
                    if (!groupLocked)
                    {// Alert that group is locked by another user
                        if (DuplicatesWorkItem.Logger.IsDebugEnabled)
                            DuplicatesWorkItem.Logger.Debug(string.Format("DuplicatesPresenter.RemovePatientsFromGroups(), group is locked by another user"));
                        // Group is locked by another user
                        string sGroup = this.GroupName(screeningGroup.Key);
                        View.UserNotification(GUIIntercept.ApplyTranslation("Remove Duplicates Warning"), string.Format(GUIIntercept.ApplyTranslation("Screening group '{0}' is locked by another user. Cannot remove patients from this group."), sGroup));
                    }
                    else
                    {
                        if (DuplicatesWorkItem.Logger.IsDebugEnabled)
                            DuplicatesWorkItem.Logger.Debug(string.Format("DuplicatesPresenter.RemovePatientsFromGroups(), group is not locked!"));
                        // Only a lock taken by this call is released here, after the removal has
                        // run or failed.
                        try
                        {
                            RemoveDuplicatesFromScreeningGroup(screeningGroup.Key, screeningGroup.Value);
                        }
                        finally
                        {
                            AdminGroupsService.UnLockMassSchedulingGroup(screeningGroup.Key, AdminGroupsService.UserID);
                        }
                    }
                }

            } // foreach (screen group )
            return true;
        }
    }
}
