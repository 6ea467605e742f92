namespace MassScheduling.Duplicates
{
    partial class DuplicatesView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.infoProvider = new Microsoft.Practices.CompositeUI.SmartParts.SmartPartInfoProvider();
            this.tabSmartPartInfo1 = new Microsoft.Practices.CompositeUI.WinForms.TabSmartPartInfo();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.ugbPatientList = new Infragistics.Win.Misc.UltraGroupBox();
            this.ugDuplicatesList = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnRemovePatientsFromGroup = new System.Windows.Forms.Button();
            this.toolTipMgr = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.bsDuplicates = new System.Windows.Forms.BindingSource(this.components);
            this.documentTogetherGroup1 = new Velneto.RISr2.Datastore.WebReference.DocumentTogetherGroup();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbPatientList)).BeginInit();
            this.ugbPatientList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugDuplicatesList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsDuplicates)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.documentTogetherGroup1)).BeginInit();
            this.SuspendLayout();
            // 
            // tabSmartPartInfo1
            // 
            this.tabSmartPartInfo1.Description = "Duplicate View";
            this.tabSmartPartInfo1.Title = "";
            // 
            // infoProvider
            // 
            this.infoProvider.Items.Add(this.tabSmartPartInfo1);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.ugbPatientList);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.btnClose);
            this.splitContainer1.Panel2.Controls.Add(this.btnRemovePatientsFromGroup);
            this.splitContainer1.Size = new System.Drawing.Size(858, 572);
            this.splitContainer1.SplitterDistance = 716;
            this.splitContainer1.TabIndex = 4;
            // 
            // ugbPatientList
            // 
            this.ugbPatientList.Controls.Add(this.ugDuplicatesList);
            this.ugbPatientList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugbPatientList.Location = new System.Drawing.Point(0, 0);
            this.ugbPatientList.Name = "ugbPatientList";
            this.ugbPatientList.Size = new System.Drawing.Size(716, 572);
            this.ugbPatientList.TabIndex = 21;
            this.ugbPatientList.Text = "Patients";
            // 
            // ugDuplicatesList
            // 
            this.ugDuplicatesList.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            this.ugDuplicatesList.DisplayLayout.Override.ActiveAppearancesEnabled = Infragistics.Win.DefaultableBoolean.False;
            this.ugDuplicatesList.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ugDuplicatesList.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ugDuplicatesList.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.SingleAutoDrag;
            this.ugDuplicatesList.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.ugDuplicatesList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugDuplicatesList.Location = new System.Drawing.Point(3, 16);
            this.ugDuplicatesList.Name = "ugDuplicatesList";
            this.ugDuplicatesList.Size = new System.Drawing.Size(710, 553);
            this.ugDuplicatesList.TabIndex = 1;
            this.ugDuplicatesList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ugDuplicatesList_InitializeLayout);
            this.ugDuplicatesList.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ugDuplicatesList_AfterSelectChange);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(8, 546);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(123, 23);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnRemovePatientsFromGroup
            // 
            this.btnRemovePatientsFromGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemovePatientsFromGroup.Location = new System.Drawing.Point(7, 3);
            this.btnRemovePatientsFromGroup.Name = "btnRemovePatientsFromGroup";
            this.btnRemovePatientsFromGroup.Size = new System.Drawing.Size(124, 23);
            this.btnRemovePatientsFromGroup.TabIndex = 0;
            this.btnRemovePatientsFromGroup.Text = "Remove Patients From Group";
            this.btnRemovePatientsFromGroup.UseVisualStyleBackColor = true;
            this.btnRemovePatientsFromGroup.Click += new System.EventHandler(this.btnRemovePatientsFromGroup_Click);
            // 
            // toolTipMgr
            // 
            this.toolTipMgr.ContainingControl = this;
            this.toolTipMgr.DisplayStyle = Infragistics.Win.ToolTipDisplayStyle.Office2007;
            // 
            // documentTogetherGroup1
            // 
            this.documentTogetherGroup1.DataSetName = "DocumentTogetherGroup";
            this.documentTogetherGroup1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // DuplicatesView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "DuplicatesView";
            this.Size = new System.Drawing.Size(858, 572);
            this.Load += new System.EventHandler(this.DuplicatesView_Load);
            this.VisibleChanged += new System.EventHandler(this.DuplicatesView_VisibleChanged);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugbPatientList)).EndInit();
            this.ugbPatientList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugDuplicatesList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsDuplicates)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.documentTogetherGroup1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private Microsoft.Practices.CompositeUI.SmartParts.SmartPartInfoProvider infoProvider;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugDuplicatesList;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnRemovePatientsFromGroup;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager toolTipMgr;
        private System.Windows.Forms.BindingSource bsDuplicates;
        private Microsoft.Practices.CompositeUI.WinForms.TabSmartPartInfo tabSmartPartInfo1;
        private Velneto.RISr2.Datastore.WebReference.DocumentTogetherGroup documentTogetherGroup1;
        private Infragistics.Win.Misc.UltraGroupBox ugbPatientList;
        private Velneto.RISr2.r2Common.Controls.UltraToolTipR2 toolTips;

    } // class DuplicatesView
} // namespace MassScheduling.Duplicates
