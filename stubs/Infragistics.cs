// Stand-in for the Infragistics WinForms controls that the Duplicates view uses: a grid on a
// DataGridView with a filter line, a group box and a tooltip manager, with the members the view,
// its designer file and the RIS stand-ins call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win
{
    public enum DefaultableBoolean { Default, True, False }

    public enum ToolTipDisplayStyle { Standard, Office2007 }
}

namespace Infragistics.Win.Misc
{
    public class UltraGroupBox : GroupBox, ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace Infragistics.Win.UltraWinToolTip
{
    public class UltraToolTipManager : Component
    {
        private readonly IContainer container;

        public UltraToolTipManager(IContainer container)
        {
            this.container = container;
            container.Add(this);
        }

        public Control ContainingControl { get; set; }
        public ToolTipDisplayStyle DisplayStyle { get; set; }

        public void SetToolTip(Control control, string title, string text)
        {
            new ToolTip(container) { ToolTipTitle = title }.SetToolTip(control, text);
        }
    }
}

namespace Infragistics.Win.UltraWinGrid
{
    public enum AutoFitStyle { None, ResizeAllColumns }

    public enum CellClickAction { Default, RowSelect }

    public enum SelectType { Default, Single, SingleAutoDrag, Extended }

    public enum ViewStyle { MultiBand, SingleBand }

    public enum PerformAutoSizeType { None, AllRowsInBand }

    public enum FilterUIType { Default, FilterRow }

    public enum HeaderClickAction { Default, SortSingle }

    public delegate void InitializeLayoutEventHandler(object sender, InitializeLayoutEventArgs e);

    public delegate void AfterSelectChangeEventHandler(object sender, AfterSelectChangeEventArgs e);

    public delegate void AfterRowFilterChangedEventHandler(object sender, AfterRowFilterChangedEventArgs e);

    public delegate void BandEventHandler(object sender, BandEventArgs e);

    public class InitializeLayoutEventArgs : EventArgs
    {
        public UltraGridLayout Layout { get; internal set; }
    }

    public class AfterSelectChangeEventArgs : EventArgs
    {
    }

    public class AfterRowFilterChangedEventArgs : EventArgs
    {
    }

    public class BandEventArgs : EventArgs
    {
    }

    public class UltraGridOverride
    {
        public DefaultableBoolean ActiveAppearancesEnabled { get; set; }
        public CellClickAction CellClickAction { get; set; }
        public DefaultableBoolean RowSelectors { get; set; }
        public SelectType SelectTypeRow { get; set; }
        public DefaultableBoolean AllowRowFiltering { get; set; }
        public FilterUIType FilterUIType { get; set; }
        public HeaderClickAction HeaderClickAction { get; set; }
    }

    public class UltraGridLayout
    {
        internal UltraGridLayout(UltraGrid grid)
        {
            Override = new UltraGridOverride();
            Bands = new[] { new UltraGridBand(grid) };
        }

        public AutoFitStyle AutoFitStyle { get; set; }
        public ViewStyle ViewStyle { get; set; }
        public UltraGridOverride Override { get; private set; }
        public UltraGridBand[] Bands { get; private set; }
    }

    public class UltraGridBand
    {
        private readonly UltraGrid grid;

        internal UltraGridBand(UltraGrid grid)
        {
            this.grid = grid;
            Override = new UltraGridOverride();
        }

        public UltraGridOverride Override { get; private set; }

        /// <summary>
        /// This gives a plain sequence of new wrappers over the view's columns, not a keyed
        /// collection. UltraGrid's band Columns can be indexed by key, but here a column is found
        /// by looping on Key.
        /// </summary>
        public IEnumerable<UltraGridColumn> Columns
        {
            get
            {
                foreach (DataGridViewColumn column in grid.View.Columns)
                    yield return new UltraGridColumn(column, grid);
            }
        }

        /// <summary>
        /// Both arguments are ignored here: every column, hidden or not, is sized to all of its
        /// cells. Infragistics honours the PerformAutoSizeType and skips hidden columns when
        /// sizeHiddenColumns is false.
        /// </summary>
        public void PerformAutoResizeColumns(bool sizeHiddenColumns, PerformAutoSizeType type)
        {
            foreach (DataGridViewColumn column in grid.View.Columns)
                grid.AutoResize(column);
        }
    }

    public class UltraGridColumn
    {
        private readonly DataGridViewColumn column;
        private readonly UltraGrid grid;

        internal UltraGridColumn(DataGridViewColumn column, UltraGrid grid)
        {
            this.column = column;
            this.grid = grid;
            Header = new ColumnHeader(column);
        }

        public string Key
        {
            get { return column.Name; }
        }

        public ColumnHeader Header { get; private set; }

        public bool Hidden
        {
            get { return !column.Visible; }
            set { column.Visible = !value; }
        }

        public void PerformAutoResize()
        {
            grid.AutoResize(column);
        }
    }

    public class ColumnHeader
    {
        private readonly DataGridViewColumn column;

        internal ColumnHeader(DataGridViewColumn column)
        {
            this.column = column;
        }

        public string Caption
        {
            get { return column.HeaderText; }
            set { column.HeaderText = value; }
        }
    }

    /// <summary>
    /// A data row of the grid; ListObject is the DataRowView it shows.
    /// </summary>
    public class UltraGridRow
    {
        /// <summary>
        /// Each read through Rows, ActiveRow, Selected.Rows or the selected-rows enumerator wraps
        /// the line in a new UltraGridRow. Two reads of the same line therefore give different
        /// objects, and reference comparison fails. Infragistics keeps one row object per line, so
        /// its rows compare equal across reads.
        /// </summary>
        internal UltraGridRow(DataGridViewRow row)
        {
            Row = row;
        }

        internal DataGridViewRow Row { get; private set; }

        public bool IsFilteredOut
        {
            get { return !Row.Visible; }
        }

        public object ListObject
        {
            get { return Row.Tag; }
        }

        public CellsCollection Cells
        {
            get { return new CellsCollection(this); }
        }
    }

    public class UltraGridFilterRow : UltraGridRow
    {
        internal UltraGridFilterRow(DataGridViewRow row) : base(row)
        {
        }
    }

    public class CellsCollection
    {
        private readonly UltraGridRow row;

        internal CellsCollection(UltraGridRow row)
        {
            this.row = row;
        }

        public UltraGridCell this[string key]
        {
            get { return new UltraGridCell(row.Row, key); }
        }
    }

    public class UltraGridCell
    {
        private readonly DataGridViewRow row;
        private readonly string key;

        internal UltraGridCell(DataGridViewRow row, string key)
        {
            this.row = row;
            this.key = key;
        }

        /// <summary>
        /// The bound value: it is written to the data row and shown in the grid.
        /// </summary>
        public object Value
        {
            get { return ((DataRowView)row.Tag)[key]; }
            set
            {
                ((DataRowView)row.Tag).Row[key] = value;
                row.Cells[key].Value = value;
            }
        }
    }

    public class SelectedRowsCollection : IEnumerable
    {
        private readonly DataGridView view;

        internal SelectedRowsCollection(DataGridView view)
        {
            this.view = view;
        }

        public int Count
        {
            get { return view.SelectedRows.Count; }
        }

        public UltraGridRow this[int index]
        {
            get { return new UltraGridRow(view.SelectedRows[index]); }
        }

        public void Clear()
        {
            view.ClearSelection();
        }

        public IEnumerator GetEnumerator()
        {
            foreach (DataGridViewRow row in view.SelectedRows)
                yield return new UltraGridRow(row);
        }
    }

    public class Selected
    {
        internal Selected(DataGridView view)
        {
            Rows = new SelectedRowsCollection(view);
        }

        public SelectedRowsCollection Rows { get; private set; }
    }

    /// <summary>
    /// Shows the rows of a BindingSource over a DataTable, one line per row, with a filter line of a
    /// text box per column above them.
    /// </summary>
    public class UltraGrid : UserControl, ISupportInitialize
    {
        /// <summary>
        /// The view is read-only and allows no added or deleted rows, so data changes only through
        /// UltraGridCell.Value. UltraGrid lets the user edit cells by default.
        /// </summary>
        private readonly DataGridView view = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
        private readonly FlowLayoutPanel filterLine = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 22, WrapContents = false, Visible = false };
        private object dataSource;
        private bool binding;

        public UltraGrid()
        {
            DisplayLayout = new UltraGridLayout(this);
            Selected = new Selected(view);
            Controls.Add(view);
            Controls.Add(filterLine);
            view.SelectionChanged += delegate
            {
                if (!binding && AfterSelectChange != null)
                    AfterSelectChange(this, new AfterSelectChangeEventArgs());
            };
            view.Sorted += delegate
            {
                if (AfterSortChange != null)
                    AfterSortChange(this, new BandEventArgs());
            };
            view.ColumnWidthChanged += delegate { AlignFilterLine(); };
            view.ColumnStateChanged += delegate { AlignFilterLine(); };
            view.Resize += delegate { FitColumns(); };
        }

        internal DataGridView View
        {
            get { return view; }
        }

        public event InitializeLayoutEventHandler InitializeLayout;
        public event AfterSelectChangeEventHandler AfterSelectChange;
        public event AfterRowFilterChangedEventHandler AfterRowFilterChanged;
        public event BandEventHandler AfterSortChange;

        public UltraGridLayout DisplayLayout { get; private set; }
        public Selected Selected { get; private set; }

        /// <summary>
        /// Every data row in display order; the ones the filter hides have IsFilteredOut set.
        /// </summary>
        public IEnumerable<UltraGridRow> Rows
        {
            get
            {
                foreach (DataGridViewRow row in view.Rows)
                    yield return new UltraGridRow(row);
            }
        }

        public UltraGridRow ActiveRow
        {
            get { return view.CurrentRow == null ? null : new UltraGridRow(view.CurrentRow); }
            set { view.CurrentCell = value == null ? null : value.Row.Cells[0]; }
        }

        public object DataSource
        {
            get { return dataSource; }
            // Only a BindingSource whose List is a DataView is accepted here, because Bind casts
            // to both types and throws on anything else. UltraGrid binds any IList or IListSource.
            set
            {
                dataSource = value;
                Bind();
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        private void Bind()
        {
            binding = true;
            view.Rows.Clear();
            DataView rows = (DataView)((BindingSource)dataSource).List;
            bool sameColumns = view.Columns.Count == rows.Table.Columns.Count;
            for (int i = 0; sameColumns && i < view.Columns.Count; i++)
                sameColumns = view.Columns[i].Name == rows.Table.Columns[i].ColumnName;
            if (!sameColumns)
            {
                // A new schema gets new columns; the same one keeps its captions, widths, filter and sort.
                view.Columns.Clear();
                filterLine.Controls.Clear();
                foreach (DataColumn column in rows.Table.Columns)
                {
                    view.Columns[view.Columns.Add(column.ColumnName, column.ColumnName)].ValueType = column.DataType;
                    TextBox filter = new TextBox { Margin = Padding.Empty };
                    filter.TextChanged += delegate
                    {
                        HideFilteredRows();
                        if (AfterRowFilterChanged != null)
                            AfterRowFilterChanged(this, new AfterRowFilterChangedEventArgs());
                    };
                    filterLine.Controls.Add(filter);
                }
            }
            foreach (DataRowView row in rows)
                view.Rows[view.Rows.Add(row.Row.ItemArray)].Tag = row;
            if (view.SortedColumn != null)
                view.Sort(view.SortedColumn, view.SortOrder == SortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending);
            HideFilteredRows();
            if (InitializeLayout != null)
                InitializeLayout(this, new InitializeLayoutEventArgs { Layout = DisplayLayout });
            ApplyLayout();
            view.ClearSelection();
            binding = false;
        }

        private void ApplyLayout()
        {
            UltraGridOverride settings = DisplayLayout.Override;
            DefaultableBoolean filtering = DisplayLayout.Bands[0].Override.AllowRowFiltering;
            if (filtering == DefaultableBoolean.Default)
                filtering = settings.AllowRowFiltering;
            view.SelectionMode = settings.CellClickAction == CellClickAction.RowSelect ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.RowHeaderSelect;
            view.RowHeadersVisible = settings.RowSelectors != DefaultableBoolean.False;
            view.MultiSelect = settings.SelectTypeRow != SelectType.Single && settings.SelectTypeRow != SelectType.SingleAutoDrag;
            foreach (DataGridViewColumn column in view.Columns)
                column.SortMode = settings.HeaderClickAction == HeaderClickAction.SortSingle ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
            filterLine.Visible = filtering == DefaultableBoolean.True && settings.FilterUIType == FilterUIType.FilterRow;
            FitColumns();
        }

        /// <summary>
        /// Sizes the column to its content, which is kept as its weight when the columns are fitted.
        /// </summary>
        internal void AutoResize(DataGridViewColumn column)
        {
            view.AutoResizeColumn(column.Index, DataGridViewAutoSizeColumnMode.AllCells);
            column.FillWeight = column.Width;
            FitColumns();
        }

        /// <summary>
        /// With ResizeAllColumns, gives the visible columns the whole width, shared by their weights.
        /// </summary>
        private void FitColumns()
        {
            float total = 0;
            foreach (DataGridViewColumn column in view.Columns)
                total += column.Visible ? column.FillWeight : 0;
            int room = view.ClientSize.Width - SystemInformation.VerticalScrollBarWidth - (view.RowHeadersVisible ? view.RowHeadersWidth : 0);
            if (DisplayLayout.AutoFitStyle == AutoFitStyle.ResizeAllColumns && total > 0 && room > 0)
            {
                foreach (DataGridViewColumn column in view.Columns)
                    column.Width = Math.Max(column.MinimumWidth, (int)(column.FillWeight * room / total));
            }
            AlignFilterLine();
        }

        private void AlignFilterLine()
        {
            filterLine.Padding = new Padding(view.RowHeadersVisible ? view.RowHeadersWidth : 0, 0, 0, 0);
            for (int i = 0; i < filterLine.Controls.Count && i < view.Columns.Count; i++)
            {
                filterLine.Controls[i].Width = view.Columns[i].Width;
                filterLine.Controls[i].Visible = view.Columns[i].Visible;
            }
        }

        /// <summary>
        /// Hides the rows whose cell text does not start with what is typed in its column's box,
        /// case ignored.
        /// </summary>
        private void HideFilteredRows()
        {
            foreach (DataGridViewRow row in view.Rows)
            {
                bool visible = true;
                for (int i = 0; i < filterLine.Controls.Count; i++)
                    visible &= Convert.ToString(row.Cells[i].Value).StartsWith(filterLine.Controls[i].Text, StringComparison.OrdinalIgnoreCase);
                if (!visible)
                    row.Selected = false;
                row.Visible = visible;
            }
        }
    }
}
