// Stand-in for the mass-scheduling host: its shared types, the service interfaces that the
// Duplicates module calls, and the two services over an SQLite datastore (Mono.Data.Sqlite) made
// from src/duplicates.sql. Sign-in is not rebuilt: the shell hands the user id in.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Mono.Data.Sqlite;
using Qualerex.MassScheduling.Services.Interface;
using Velneto.RISr2.Datastore.WebReference.MassSchedulingFilterGroups;
using Velneto.RISr2.Datastore.WebReference.MassScreeningType;

namespace Qualerex.CompositeUI.Common
{
    public interface IUserNotification
    {
        void UserNotification(string body);
        void UserNotification(string title, string body);
        DialogResult UserNotification(string title, string body, MessageBoxButtons buttons, MessageBoxIcon icon, bool localize);
        string UserNotification(string title, string message, string[] buttonsCaptions, string[] buttonsValues);
    }
}

namespace Qualerex.MassScheduling.Common
{
    public class CustomRootMassSchedulingWorkItem : WorkItem
    {
        public DataRow ScreeningGroupTypeRow { get; set; }
    }

    public class ScreeningGroupEventArgs : EventArgs
    {
        public decimal ScreeningGroupTypeKey { get; set; }
        public DataRow ScreeningGroupTypeRow { get; set; }
    }
}

namespace Qualerex.MassScheduling.Services.Interface
{
    public interface IDuplicatesData
    {
        DataTable GetDuplicatesPatientsByScreenGroupType(decimal screeningGroupTypeKey, out int vipCount, string viewName);
        void RemovePatientFromScreeningGroup(decimal screeningGroupKey, List<DataRow> patientsRows);
        MM_SCREEN_GROUPRow GetGroup(decimal screeningGroupKey);
        bool CheckUserLockedMassSchedulingGroup(decimal screeningGroupKey, decimal userId);
    }

    public interface IAdminGroupsService
    {
        decimal UserID { get; }
        bool LockMassSchedulingGroup(decimal screeningGroupKey, decimal userId);
        void UnLockMassSchedulingGroup(decimal screeningGroupKey, decimal userId);
    }
}

namespace Qualerex.MassScheduling.Services
{
    /// <summary>
    /// Runs SQL on the datastore, each value a parameter @p0, @p1, ... in its order.
    /// </summary>
    public abstract class SqliteService
    {
        private readonly string connectionString;

        protected SqliteService(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public int Execute(string sql, params object[] values)
        {
            return Run(sql, values, command => command.ExecuteNonQuery());
        }

        public object Scalar(string sql, params object[] values)
        {
            return Run(sql, values, command => command.ExecuteScalar());
        }

        protected T Fill<T>(string sql, params object[] values) where T : DataTable, new()
        {
            return Run(sql, values, command =>
            {
                T table = new T();
                new SqliteDataAdapter(command).Fill(table);
                return table;
            });
        }

        private TResult Run<TResult>(string sql, object[] values, Func<SqliteCommand, TResult> action)
        {
            using (SqliteConnection connection = new SqliteConnection(connectionString))
            using (SqliteCommand command = new SqliteCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                connection.Open();
                return action(command);
            }
        }
    }

    public class DuplicatesData : SqliteService, IDuplicatesData
    {
        public DuplicatesData(string connectionString) : base(connectionString)
        {
        }

        /// <summary>
        /// The rows of the named view for the type, without the VIP rows, which are counted.
        /// </summary>
        public DataTable GetDuplicatesPatientsByScreenGroupType(decimal screeningGroupTypeKey, out int vipCount, string viewName)
        {
            string view = "\"" + viewName.Replace("\"", "\"\"") + "\"";
            vipCount = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM " + view + " WHERE SCREEN_GROUP_TYPE_KEY = @p0 AND VIP = 'Y'", screeningGroupTypeKey));
            return Fill<DataTable>("SELECT * FROM " + view + " WHERE SCREEN_GROUP_TYPE_KEY = @p0 AND VIP <> 'Y'", screeningGroupTypeKey);
        }

        /// <summary>
        /// Takes each row's patient out of the group, unless the patient is scheduled in it.
        /// </summary>
        public void RemovePatientFromScreeningGroup(decimal screeningGroupKey, List<DataRow> patientsRows)
        {
            foreach (DataRow row in patientsRows)
                Execute("DELETE FROM MM_SCREEN_GROUP_PATIENT WHERE SCREEN_GROUP_KEY = @p0 AND PERSON_KEY = @p1 AND SCHEDULED <> 'Y'", screeningGroupKey, row["PERSON_KEY"]);
        }

        public MM_SCREEN_GROUPRow GetGroup(decimal screeningGroupKey)
        {
            DataTable groups = Fill<MM_SCREEN_GROUPDataTable>("SELECT * FROM MM_SCREEN_GROUP WHERE SCREEN_GROUP_KEY = @p0", screeningGroupKey);
            return groups.Rows.Count == 0 ? null : (MM_SCREEN_GROUPRow)groups.Rows[0];
        }

        public bool CheckUserLockedMassSchedulingGroup(decimal screeningGroupKey, decimal userId)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM MM_SCREEN_GROUP WHERE SCREEN_GROUP_KEY = @p0 AND LOCKED_BY = @p1", screeningGroupKey, userId)) > 0;
        }

        public MASS_SCREENING_GROUP_TYPEDataTable GetScreeningGroupTypes()
        {
            return Fill<MASS_SCREENING_GROUP_TYPEDataTable>("SELECT * FROM MASS_SCREENING_GROUP_TYPE ORDER BY DESCRIPTION");
        }
    }

    public class AdminGroupsService : SqliteService, IAdminGroupsService
    {
        public AdminGroupsService(string connectionString, decimal userId) : base(connectionString)
        {
            UserID = userId;
        }

        public decimal UserID { get; private set; }

        /// <summary>
        /// Takes the group's lock for the user when it is free or already that user's.
        /// </summary>
        public bool LockMassSchedulingGroup(decimal screeningGroupKey, decimal userId)
        {
            return Execute("UPDATE MM_SCREEN_GROUP SET LOCKED_BY = @p1 WHERE SCREEN_GROUP_KEY = @p0 AND (LOCKED_BY IS NULL OR LOCKED_BY = @p1)", screeningGroupKey, userId) == 1;
        }

        public void UnLockMassSchedulingGroup(decimal screeningGroupKey, decimal userId)
        {
            Execute("UPDATE MM_SCREEN_GROUP SET LOCKED_BY = NULL WHERE SCREEN_GROUP_KEY = @p0 AND LOCKED_BY = @p1", screeningGroupKey, userId);
        }
    }
}
