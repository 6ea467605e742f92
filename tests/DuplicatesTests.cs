/*
 * Tests the Duplicates module end to end: each test gets a new temporary database, starts the
 * shell on it and opens a screen group type from the shell's menu. The test then works the grid,
 * its filter boxes and its buttons, or puts a Recorder in as the presenter's view to answer
 * prompts without dialogs. Results are checked both in the grid and by querying the database file
 * directly. Answer clicks real modal boxes from a timer while the call that opened them waits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using MassScheduling.Duplicates;
using MassScheduling.Shell;
using Qualerex.CompositeUI.Common;
using Qualerex.MassScheduling.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MassScheduling.Duplicates.Tests
{
    /// <summary>
    /// Each test starts the shell on a new database made from duplicates.sql and drives the module as
    /// a user does.
    /// </summary>
    public class DuplicatesTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own random folder and
        /// database file.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string database;
        private ShellForm shell;

        public DuplicatesTests()
        {
            Directory.CreateDirectory(folder);
            database = Path.Combine(folder, "duplicates.db");
            // The shell starts here, so every test begins with it showing and no tab open.
            StartShell();
        }

        public void Dispose()
        {
            // The shell is disposed before the folder is deleted recursively, so the shell is
            // closed before its database file is removed.
            shell.Dispose();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void OpeningATypeShowsItsNumberedDuplicatesAndReusesItsTab()
        {
            DuplicatesView view = Open("Mammography");

            Assert.Equal("Duplicates for screen group type: Mammography", shell.Workspace.SelectedTab.Text);
            // Six visible rows, numbered from 1; the next line checks that two lines with VIP
            // patients are hidden and counted in the group box caption.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, Numbers(view));
            Assert.Equal("Duplicate Patients - There are 2 hidden lines containing at least one VIP Patient.", Find<UltraGroupBox>(view).Text);
            // Opening the same type again selects the existing tab and returns the same view
            // object, not a second tab.
            Assert.Same(view, Open("Mammography"));
            Assert.Equal(1, shell.Workspace.TabPages.Count);
        }

        [Fact]
        public void RemoveIsEnabledOnlyForASelectionWithAnUnscheduledPatient()
        {
            DuplicatesView view = Open("Mammography");
            Button remove = Find<Button>(view, button => button.Name == "btnRemovePatientsFromGroup");

            Assert.False(remove.Enabled);
            // The same patient's row in the other group leaves Remove disabled and the North row
            // enables it, so enabling depends on the selected row and not just on the patient.
            Select(view, "Anna Levi", "Mammography South");
            Assert.False(remove.Enabled);
            Select(view, "Anna Levi", "Mammography North");
            Assert.True(remove.Enabled);
        }

        [Fact]
        public void RemoveTakesTheSelectedPatientOutOfItsGroupFreesTheLockAndReloads()
        {
            DuplicatesView view = Open("Mammography");
            Button remove = Find<Button>(view, button => button.Name == "btnRemovePatientsFromGroup");

            Select(view, "Ben Cohen", "Mammography North");
            remove.PerformClick();

            // Scalar returns SQLite integers as long, which is why the counts are compared with
            // 0L, 2L and 11L.
            Assert.Equal(0L, Db("SELECT COUNT(*) FROM MM_SCREEN_GROUP_PATIENT WHERE SCREEN_GROUP_KEY = 1 AND PERSON_KEY = 2"));
            Assert.Equal(DBNull.Value, Db("SELECT LOCKED_BY FROM MM_SCREEN_GROUP WHERE SCREEN_GROUP_KEY = 1"));
            // Taking one patient out of group 1 drops the grid from six rows to four, and that
            // patient has no row left, so the numbering is rebuilt from 1.
            Assert.Equal(new[] { 1, 2, 3, 4 }, Numbers(view));
            Assert.DoesNotContain(Visible(view), row => (string)row.Cells["PATIENT_NAME"].Value == "Ben Cohen");

            // A removal that the datastore refuses still frees the lock it took.
            Db("CREATE TRIGGER REFUSE BEFORE DELETE ON MM_SCREEN_GROUP_PATIENT BEGIN SELECT RAISE(ABORT, 'refused'); END");
            // With the trigger, every delete from the link table aborts; the click throws, yet the
            // lock on group 1 has been cleared.
            Select(view, "Anna Levi", "Mammography North");
            Assert.ThrowsAny<Exception>(() => remove.PerformClick());
            Assert.Equal(DBNull.Value, Db("SELECT LOCKED_BY FROM MM_SCREEN_GROUP WHERE SCREEN_GROUP_KEY = 1"));
        }

        [Fact]
        public void RemoveSkipsAndNamesAGroupAnotherUserHoldsAndKeepsTheUsersOwnLock()
        {
            DuplicatesView view = Open("Mammography");
            Recorder user = new Recorder { Answer = DialogResult.Yes };
            // From here on, prompts go to the Recorder and are answered Yes, so no dialog opens.
            view.Presenter.View = user;

            // Every row except the Mammography North ones, taken from the presenter's table rather
            // than from the grid.
            Assert.True(view.Presenter.RemovePatientsFromGroups(Rows(view, row => (string)row["GROUP_NAME"] != "Mammography North")));

            // The first entry is the prompt, recorded by its title only; the second is the notice
            // for group 2, which is held by 2.
            Assert.Equal(new[] { "Warning", "Remove Duplicates Warning: Screening group 'Mammography South' is locked by another user. Cannot remove patients from this group." }, user.Messages);
            Assert.Equal(2L, Db("SELECT COUNT(*) FROM MM_SCREEN_GROUP_PATIENT WHERE SCREEN_GROUP_KEY = 2 AND PERSON_KEY IN (1, 5)"));
            Assert.Equal(2L, Db("SELECT LOCKED_BY FROM MM_SCREEN_GROUP WHERE SCREEN_GROUP_KEY = 2"));
            // Group 3 is emptied and still shows LOCKED_BY 1 afterwards.
            Assert.Equal(0L, Db("SELECT COUNT(*) FROM MM_SCREEN_GROUP_PATIENT WHERE SCREEN_GROUP_KEY = 3"));
            Assert.Equal(1L, Db("SELECT LOCKED_BY FROM MM_SCREEN_GROUP WHERE SCREEN_GROUP_KEY = 3"));
        }

        [Fact]
        public void DecliningTheScheduledPromptLeavesEveryGroupUntouched()
        {
            DuplicatesView view = Open("Mammography");
            Recorder user = new Recorder { Answer = DialogResult.No };
            view.Presenter.View = user;

            // Answering No makes the call return false after only the prompt has been shown.
            Assert.False(view.Presenter.RemovePatientsFromGroups(Rows(view, row => true)));

            Assert.Equal(new[] { "Warning" }, user.Messages);
            Assert.Equal(11L, Db("SELECT COUNT(*) FROM MM_SCREEN_GROUP_PATIENT"));
            // The LOCKED_BY of all five groups, with '-' for none, is the same as the seeded
            // state: nothing was locked or released.
            Assert.Equal("-,2,1,-,-", Db("SELECT group_concat(IFNULL(LOCKED_BY, '-')) FROM MM_SCREEN_GROUP"));
        }

        [Fact]
        public void AViewWithoutScreenGroupKeyGivesTheConfigurationError()
        {
            // A copy of the duplicates view without its SCREEN_GROUP_KEY column.
            Db("CREATE VIEW V_NO_GROUP AS SELECT \"#\", PATIENT_NAME, GROUP_NAME, SCHEDULED, VIP, PERSON_KEY, SCREEN_GROUP_TYPE_KEY FROM V_DUPLICATE_PATIENTS");
            Db("UPDATE MASS_SCREENING_GROUP_TYPE SET DUPLICATE_VIEW_NAME = 'V_NO_GROUP' WHERE SCREEN_GROUP_TYPE_KEY = 1");
            // The shell is restarted on the same file, so the type is opened afresh with the
            // changed view name.
            shell.Dispose();
            StartShell();
            DuplicatesView view = Open("Mammography");
            Recorder user = new Recorder();
            view.Presenter.View = user;

            Select(view, "Ben Cohen", "Mammography North");
            Find<Button>(view, button => button.Name == "btnRemovePatientsFromGroup").PerformClick();

            // The one-argument overload records the body alone, so this is the only message, and
            // the check below shows nothing was deleted.
            Assert.Equal(new[] { "Configuration error - duplicates view (V_NO_GROUP) does not contain screen_group_key" }, user.Messages);
            Assert.Equal(11L, Db("SELECT COUNT(*) FROM MM_SCREEN_GROUP_PATIENT"));
        }

        [Fact]
        public void CloseClosesThatTabAndTheTypeOpensAgain()
        {
            DuplicatesView mammography = Open("Mammography");
            Open("Colonoscopy");

            // PerformClick only clicks a button that can be selected, so the Mammography tab has
            // to be showing.
            shell.Workspace.SelectedIndex = 0;
            Find<Button>(mammography, button => button.Name == "btnClose").PerformClick();

            Assert.Equal(new[] { "Duplicates for screen group type: Colonoscopy" }, shell.Workspace.TabPages.Cast<TabPage>().Select(page => page.Text));
            // A type that was closed opens again as the same view object, in a new tab next to
            // Colonoscopy.
            Assert.Same(mammography, Open("Mammography"));
            Assert.Equal(2, shell.Workspace.TabPages.Count);
        }

        [Fact]
        public void TheVisibleRowsAreNumberedAgainAfterAFilterAndASort()
        {
            DuplicatesView view = Open("Mammography");
            DataGridView grid = Find<DataGridView>(view);
            // The filter boxes sit in a FlowLayoutPanel in column order, so the box for a column
            // is the panel's child at that column's index.
            Control patientFilter = Find<FlowLayoutPanel>(view).Controls[grid.Columns["PATIENT_NAME"].Index];

            // A one-letter filter leaves two rows of one patient, and they are numbered 1 and 2,
            // not by their old positions.
            patientFilter.Text = "g";
            Assert.Equal(new[] { 1, 2 }, Numbers(view));
            Assert.All(Visible(view), row => Assert.Equal("Gil Shani", row.Cells["PATIENT_NAME"].Value));

            patientFilter.Text = "";
            // After clearing the filter and sorting by name in descending order, the six rows are
            // numbered 1 to 6 from the top down.
            grid.Sort(grid.Columns["PATIENT_NAME"], ListSortDirection.Descending);
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, Numbers(view));
            Assert.Equal("Gil Shani", grid.Rows[0].Cells["PATIENT_NAME"].Value);
        }

        [Fact]
        public void TheViewsMessageBoxesShowAndReturnTheAnswer()
        {
            DuplicatesView view = Open("Mammography");

            Assert.Equal(DialogResult.No, Answer("No", () => view.UserNotification("Warning", "Continue?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, true)));
            // Captions and values are parallel arrays: clicking "Later" returns the value "later".
            Assert.Equal("later", Answer("Later", () => view.UserNotification("Choose", "When?", new[] { "Now", "Later" }, new[] { "now", "later" })));
            // The void overloads are wrapped to return 0 so that they fit Answer's Func<T>.
            Answer("OK", () => { view.UserNotification("Title", "Body"); return 0; });
            Answer("OK", () => { view.UserNotification("Body"); return 0; });
        }

        private void StartShell()
        {
            shell = new ShellForm(database, 1);
            shell.Show();
        }

        private object Db(string sql)
        {
            // Each query opens its own DuplicatesData on the file and returns the first value of
            // the result.
            return new DuplicatesData("Data Source=" + database).Scalar(sql);
        }

        private DuplicatesView Open(string type)
        {
            // Single throws unless exactly one menu item has that text.
            shell.DuplicatesMenu.DropDownItems.Cast<ToolStripItem>().Single(item => item.Text == type).PerformClick();
            // The selected tab's first control is taken as the view, so this is either the tab
            // that was just opened or the one that was reused.
            return (DuplicatesView)shell.Workspace.SelectedTab.Controls[0];
        }

        private static IEnumerable<DataGridViewRow> Visible(DuplicatesView view)
        {
            return Find<DataGridView>(view).Rows.Cast<DataGridViewRow>().Where(row => row.Visible);
        }

        private static int[] Numbers(DuplicatesView view)
        {
            return Visible(view).Select(row => Convert.ToInt32(row.Cells["#"].Value)).ToArray();
        }

        private static void Select(DuplicatesView view, string patient, string group)
        {
            Find<DataGridView>(view).ClearSelection();
            // The selection is cleared first so only this row is selected; Single requires exactly
            // one visible row for the pair.
            Visible(view).Single(row => (string)row.Cells["PATIENT_NAME"].Value == patient && (string)row.Cells["GROUP_NAME"].Value == group).Selected = true;
        }

        private static List<DataRow> Rows(DuplicatesView view, Func<DataRow, bool> which)
        {
            return view.Presenter.Duplicates.Rows.Cast<DataRow>().Where(which).ToList();
        }

        /// <summary>
        /// Depth first in Controls order: a child of type T that fails the predicate is still
        /// searched inside, and null means no match.
        /// </summary>
        private static T Find<T>(Control parent, Func<T, bool> which = null) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T;
                if (found == null || (which != null && !which(found)))
                    found = Find<T>(child, which);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Runs show, which opens a modal box, and clicks the box's button with that caption.
        /// </summary>
        private T Answer<T>(string caption, Func<T> show)
        {
            // A Windows Forms timer ticks on the UI thread, and the modal box's message loop keeps
            // ticks coming while show() waits.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                // The list is copied because clicking a button closes its box, and that changes
                // OpenForms.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToList())
                {
                    // The '&' mnemonic markers are stripped so a caption of "&No" matches "No".
                    Button button = Find<Button>(box, b => b.Text.Replace("&", "") == caption);
                    if (button != null)
                    {
                        // The timer is stopped before the click so that later ticks do not click
                        // again.
                        timer.Stop();
                        button.PerformClick();
                    }
                }
            };
            timer.Start();
            try
            {
                return show();
            }
            finally
            {
                // The timer is disposed whether show returns or throws.
                timer.Dispose();
            }
        }

        /// <summary>
        /// The user: records each message as "title: body" (a prompt by its title) and gives Answer.
        /// </summary>
        private class Recorder : IUserNotification
        {
            public readonly List<string> Messages = new List<string>();
            public DialogResult Answer { get; set; }

            public void UserNotification(string body)
            {
                Messages.Add(body);
            }

            public void UserNotification(string title, string body)
            {
                Messages.Add(title + ": " + body);
            }

            /// <summary>
            /// Only the title is recorded, and the preset Answer is returned without showing
            /// anything.
            /// </summary>
            public DialogResult UserNotification(string title, string body, MessageBoxButtons buttons, MessageBoxIcon icon, bool localize)
            {
                Messages.Add(title);
                return Answer;
            }

            public string UserNotification(string title, string message, string[] buttonsCaptions, string[] buttonsValues)
            {
                // This throws, so any use of the button-list prompt fails the test.
                throw new NotSupportedException();
            }
        }
    }
}
