// Stand-in for the RIS framework pieces that the Duplicates module calls (logging, translation,
// tooltips, message boxes, colours, grid headers, event registration, workspace names) and for the
// datastore's typed data set, tables and rows.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolTip;
using Velneto.RISr2.Datastore.WebReference;
using Velneto.RISr2.r2Common.ControlIntercept;

namespace Velneto.RISr2.Lib.LogWriter
{
    public static class LogManager
    {
        /// <summary>
        /// The log4net logger of that name; log4net keeps one per name.
        /// </summary>
        public static log4net.ILog GetCachedLogger(string name)
        {
            return log4net.LogManager.GetLogger(typeof(LogManager).Assembly, name);
        }
    }
}

namespace Velneto.RISr2.Lib.util
{
    public static class EventHelper
    {
        /// <summary>
        /// Subscribes the handler to the named event once, however often it is called.
        /// </summary>
        public static void RegisterEvent(object target, string eventName, Delegate handler)
        {
            EventInfo targetEvent = target.GetType().GetEvent(eventName);
            targetEvent.RemoveEventHandler(target, handler);
            targetEvent.AddEventHandler(target, handler);
        }
    }
}

namespace Velneto.RISr2.r2Common.ControlIntercept
{
    public static class GUIIntercept
    {
        /// <summary>
        /// The text in the user's language; this stand-in has English only.
        /// </summary>
        public static string ApplyTranslation(string text)
        {
            return text;
        }
    }
}

namespace Velneto.RISr2.r2Common.Utils
{
    public class ColourManager
    {
        private static readonly ColourManager instance = new ColourManager();

        public static ColourManager getInstance()
        {
            return instance;
        }

        public Color BackColour
        {
            get { return SystemColors.Control; }
        }
    }
}

namespace Velneto.RISr2.r2Common.WorkItemHelper
{
    public static class WorkspaceNames
    {
        public const string PrimaryWorkspace = "PrimaryWorkspace";
    }
}

namespace Velneto.RISr2.UI.Utils
{
    public static class UtilsLib
    {
        /// <summary>
        /// Captions each column from its name, and with hideKeys hides the columns named *_KEY.
        /// </summary>
        public static void ModifyGridHeaders(ref UltraGrid grid, bool hideKeys)
        {
            foreach (UltraGridColumn column in grid.DisplayLayout.Bands[0].Columns)
            {
                column.Header.Caption = GUIIntercept.ApplyTranslation(column.Key.Replace('_', ' '));
                if (hideKeys && column.Key.EndsWith("_KEY"))
                    column.Hidden = true;
            }
        }
    }
}

namespace Velneto.RISr2.r2Common.Controls
{
    public class UltraToolTipR2
    {
        private readonly UltraToolTipManager manager;

        public UltraToolTipR2(UltraToolTipManager manager)
        {
            this.manager = manager;
        }

        public void AddToolTip(Control control, string title, string text)
        {
            manager.SetToolTip(control, GUIIntercept.ApplyTranslation(title), GUIIntercept.ApplyTranslation(text));
        }
    }

    /// <summary>
    /// Message boxes: the static ones over MessageBox, an instance with buttons of its own.
    /// </summary>
    public class MessageBoxCS
    {
        private readonly List<KeyValuePair<string, string>> buttons = new List<KeyValuePair<string, string>>();

        public string Text { get; set; }
        public string Caption { get; set; }

        public static DialogResult Show(string body)
        {
            return MessageBox.Show(body);
        }

        public static DialogResult Show(string body, string title, bool localize)
        {
            return Show(body, title, MessageBoxButtons.OK, MessageBoxIcon.None, localize);
        }

        public static DialogResult Show(string body, string title, MessageBoxButtons buttons, MessageBoxIcon icon, bool localize)
        {
            if (localize)
            {
                body = GUIIntercept.ApplyTranslation(body);
                title = GUIIntercept.ApplyTranslation(title);
            }
            return MessageBox.Show(body, title, buttons, icon);
        }

        public void AddButton(string caption, string value)
        {
            buttons.Add(new KeyValuePair<string, string>(caption, value));
        }

        /// <summary>
        /// Shows the box modally and returns the value of the button clicked, null when it is closed.
        /// </summary>
        public string Show()
        {
            string answer = null;
            using (Form form = new Form { Text = Caption, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false })
            {
                FlowLayoutPanel panel = new FlowLayoutPanel { AutoSize = true, Padding = new Padding(10) };
                Label message = new Label { Text = Text, AutoSize = true };
                panel.Controls.Add(message);
                panel.SetFlowBreak(message, true);
                foreach (KeyValuePair<string, string> button in buttons)
                {
                    string value = button.Value;
                    Button control = new Button { Text = button.Key, AutoSize = true, DialogResult = DialogResult.OK };
                    control.Click += delegate { answer = value; };
                    panel.Controls.Add(control);
                }
                form.Controls.Add(panel);
                form.ShowDialog();
            }
            return answer;
        }
    }
}

namespace Velneto.RISr2.Datastore.WebReference
{
    public class DocumentTogetherGroup : DataSet
    {
    }

    /// <summary>
    /// A data table whose rows are of type TRow, made by TRow's constructor from a row builder.
    /// </summary>
    public class TypedDataTable<TRow> : DataTable where TRow : DataRow
    {
        protected override Type GetRowType()
        {
            return typeof(TRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return (DataRow)Activator.CreateInstance(typeof(TRow), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { builder }, null);
        }
    }
}

namespace Velneto.RISr2.Datastore.WebReference.MassScreeningType
{
    public class MASS_SCREENING_GROUP_TYPEDataTable : TypedDataTable<MASS_SCREENING_GROUP_TYPERow>
    {
    }

    public class MASS_SCREENING_GROUP_TYPERow : DataRow
    {
        internal MASS_SCREENING_GROUP_TYPERow(DataRowBuilder builder) : base(builder)
        {
        }

        public decimal SCREEN_GROUP_TYPE_KEY
        {
            get { return Convert.ToDecimal(this["SCREEN_GROUP_TYPE_KEY"]); }
        }

        public string DESCRIPTION
        {
            get { return (string)this["DESCRIPTION"]; }
        }

        public string DUPLICATE_VIEW_NAME
        {
            get { return (string)this["DUPLICATE_VIEW_NAME"]; }
        }
    }
}

namespace Velneto.RISr2.Datastore.WebReference.MassSchedulingFilterGroups
{
    public class MM_SCREEN_GROUPDataTable : TypedDataTable<MM_SCREEN_GROUPRow>
    {
    }

    public class MM_SCREEN_GROUPRow : DataRow
    {
        internal MM_SCREEN_GROUPRow(DataRowBuilder builder) : base(builder)
        {
        }

        public string NAME
        {
            get { return (string)this["NAME"]; }
        }
    }
}
