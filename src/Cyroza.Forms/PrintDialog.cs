/*
 * Shows a dialog that prints or previews a landscape roster for one class, and lets the user keep
 * a list of printer configurations with page insets in inches. initAndShow wraps each student of
 * the class, sets recompute and opens the dialog modally; its Load handler then reads the active
 * printer configurations from the database and shows the form either collapsed (configurations
 * exist) or expanded with a "none configured" notice. The list cfgdPrinters, the items of
 * cbCurrPrinterConfig and the items of lbCurrPrinters are filled and changed in the same order,
 * because selection indexes in the two controls are used directly as indexes into cfgdPrinters.
 * printOrPreview turns the chosen insets into page margins and runs pdRoster; its PrintPage
 * handler builds the roster arrays once per recompute and hands them to Utility.printRoster.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections;

using System.Collections.Generic;

using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Cyroza.Database;
using Cyroza.Middleware;

namespace Cyroza.Forms
{
    /// <summary>
    /// Modal form that collapses to only the print controls or expands to show the printer
    /// configuration editor below the divider.
    /// </summary>
    public class PrintDialog : Form
    {

        /// =========================================
        /// Begin class members
        /// =========================================
        Size biggestSize, smallestSize;
        /// <summary>
        /// PrinterConfig objects kept index-aligned with the items of cbCurrPrinterConfig and
        /// lbCurrPrinters.
        /// </summary>
        private ArrayList cfgdPrinters;
        /// <summary>
        /// Configuration shown in the edit area: a stored entry from cfgdPrinters, an unsaved one
        /// from editSelPrinter, or null once clearEditArea runs.
        /// </summary>
        private PrinterConfig currPC;
        private Classes currClass;
        private ArrayList studentRecords;
        /// <summary>
        /// True from initAndShow until the first page is rendered; while true, the roster arrays
        /// below are rebuilt and printOrPreview warns about the delay.
        /// </summary>
        private bool recompute = false;
        private string[] studentNames, campsiteNames;
        /// <summary>
        /// One row per student and five day columns; a student's day numbers are shifted by
        /// firstDay before being marked.
        /// </summary>
        private bool[,] attendance;
        private string[] reqNames;
        /// <summary>
        /// One row per student and one column per entry of reqNames, in the sorted order of
        /// reqNames.
        /// </summary>
        private bool[,] passedReqs;
        private bool[] studentsPassed;
        /// <summary>
        /// firstDay is parsed from the class start day and stays 0 if that fails; numPass counts
        /// the students whose every requirement passed.
        /// </summary>
        private int firstDay, numPass;
        private string longestReqName; // Used to make sure we have enough room
        /// =========================================
        
        /// =========================================
        /// Begin GUI members
        /// =========================================
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Button btnPreview;
        private System.Windows.Forms.Label lblDivider;
        private System.Windows.Forms.Label lblPrintConfig;
        private System.Windows.Forms.ComboBox cbCurrPrinterConfig;
        private System.Windows.Forms.Button btnExtraDetails;
        private System.Windows.Forms.GroupBox gbNoPrintersCfgd;
        private System.Windows.Forms.Label lblNoPrinters1;
        private System.Windows.Forms.Label lblNoPrinters2;
        private System.Windows.Forms.Label lblNoPrinters3;
        private System.Windows.Forms.Label lblCurrPrinters;
        private System.Windows.Forms.ListBox lbCurrPrinters;
        private System.Windows.Forms.Button btnRemCfg;
        private System.Windows.Forms.Label lblAvailPrinters;
        private System.Windows.Forms.ComboBox cbAvailPrinters;
        private System.Windows.Forms.Label lblPrintName;
        private System.Windows.Forms.Label lblPrintNameVal;
        private System.Windows.Forms.Label lblInsets;
        private System.Windows.Forms.TextBox tbLeft;
        private System.Windows.Forms.TextBox tbRight;
        private System.Windows.Forms.TextBox tbUpper;
        private System.Windows.Forms.TextBox tbLower;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Label lblLeft;
        private System.Windows.Forms.Label lblRight;
        private System.Windows.Forms.Label lblUpper;
        private System.Windows.Forms.Label lblLower;
        private System.Drawing.Printing.PrintDocument pdRoster;
        private System.ComponentModel.Container components;
        /// =========================================

        /// =========================================
        /// Begin self-defined methods
        /// =========================================

        // The expanded size is the designed one; the collapsed one ends below the Expand button
        public PrintDialog()
        {
            InitializeComponent();
            // The designed size is kept as the expanded size; expandForm and collapseExpand
            // compare against its height.
            biggestSize = Size;
            // Keeps the outer frame (Height minus ClientSize.Height) and cuts the client area 4
            // pixels below the Expand button; with the button at 125 and 21 high, the client
            // height becomes 150.
            smallestSize = new Size(Width, Height - ClientSize.Height + btnExtraDetails.Bottom + 4);
            // Printer lists are built when the form loads, after the constructor and initAndShow
            // have run.
            Load += delegate { checkInstalledPrinters(); };
        }

        // initAndShow()
        // Make certain things happen before showing dialog
        public void initAndShow(Classes currClass)
        {
            // Set on every call so the roster is always laid out sideways.
            pdRoster.DefaultPageSettings.Landscape = true;
            pdRoster.DocumentName = "Pinecrest Roster";
            
            this.currClass = currClass;
            // brings in badges, which are handy for printing and such
            studentRecords = new ArrayList();
            // Student information is pulled before currClass.students is iterated.
            currClass.pullStudentsInformation();
            foreach (Students s in currClass.students)
                studentRecords.Add(new StudentInClass(s, currClass));
                
            // Forces the next PrintPage to rebuild all roster arrays for this class.
            recompute = true;
            this.ShowDialog();
        }

        // checkInstalledPrinters()
        // Set the combo boxes according to configured printers
        // Should be the first thing called when dialog is shown
        private void checkInstalledPrinters()
        {
            // Set up the combo boxes with printer names
            cbAvailPrinters.Items.Clear();
            // Starts with every installed printer; names that already have a configuration are
            // removed below, so this box lists only unconfigured printers.
            foreach (String printer in PrinterSettings.InstalledPrinters)
                cbAvailPrinters.Items.Add(printer);
            cbCurrPrinterConfig.Items.Clear();
            cfgdPrinters = new ArrayList();
            lbCurrPrinters.Items.Clear();

            // Empty field and value arrays put no filter on the search; the last argument asks for
            // active records only.
            IEnumerable multiResults =
                Utility.searchForMultiple("LIST_SPECIAL_TAGS",
                new string[] { },  // no fields
                new string[] { }, // no values
                true); //look only in active records.
            PrinterConfig nextPrinter = null;
            foreach (LIST_SPECIAL_TAGS currSTag in multiResults)
            {
                // Records whose IS_INACTIVE matches the serialized true value are skipped as well.
                if (currSTag.IS_INACTIVE.Equals(
                    Utility.serializeBoolean(true)))
                    continue; //Skip past these types that we don't want.
                nextPrinter = new PrinterConfig(currSTag.STAG_ID, currSTag.NAME);
                cfgdPrinters.Add(nextPrinter);
                cbCurrPrinterConfig.Items.Add(nextPrinter.ToString());
                // Removing a name that is not among the installed printers leaves the items
                // unchanged.
                cbAvailPrinters.Items.Remove(nextPrinter.printerName);
                lbCurrPrinters.Items.Add(nextPrinter.ToString());
            }

            // Should we hide all the print stuff (no printers cfg'd)?
            if (cbCurrPrinterConfig.Items.Count == 0)
                showNoPrinterMsg();
            else
                collapseForm();
        }

        // showNoPrinterMsg()
        // Show a message to the user that no printers are configured
        // And don't show them many other options [not relevant] to that condition
        private void showNoPrinterMsg()
        {
            // The list is cleared here, but expandForm refills it from cfgdPrinters unless the
            // form is already expanded.
            lbCurrPrinters.Items.Clear();
            lblPrintConfig.Visible = false;
            cbCurrPrinterConfig.Visible = false;
            btnPreview.Visible = false;
            btnPrint.Visible = false;
            gbNoPrintersCfgd.Visible = true;

            // Expanding exposes the editor so the user can add a printer straight away.
            expandForm();
        }

        // showIsPrinterMsg()
        // Opposite of showNoPrintersMsg()
        private void showIsPrinterMsg()
        {
            lblPrintConfig.Visible = true;
            cbCurrPrinterConfig.Visible = true;
            btnPreview.Visible = true;
            btnPrint.Visible = true;
            gbNoPrintersCfgd.Visible = false;
        }

        // expandForm()
        // Expand the form and give it focus
        private void expandForm()
        {
            // When already expanded, nothing is reset: the list is not refilled and the edit area
            // keeps its state.
            if (Size.Height == biggestSize.Height)
                return; // Yes we're big

            // Repopulate lbCurrPrinters
            lbCurrPrinters.Items.Clear();
            foreach (PrinterConfig pc in cfgdPrinters)
                lbCurrPrinters.Items.Add(pc.ToString());

            // Reset controls
            setPrintEditVisibility(false);
            btnExtraDetails.Text = @"/\\ Collapse";
            // Clearing the selection raises SelectedIndexChanged, which editSelPrinter ignores
            // because the index is -1.
            cbAvailPrinters.SelectedIndex = -1;
            if (cbAvailPrinters.Items.Count == 0)
                cbAvailPrinters.Text = "(None remaining)";
            else
                cbAvailPrinters.Text = "Please select";

            // Go ahead and unhide if needed....
            Size = biggestSize;
        }

        // collapseForm()
        // Yes, that's right.  Make this sucker little again.
        private void collapseForm()
        {
            btnExtraDetails.Text = @"\\/ Expand";
            Size = smallestSize;
        }

        // setPrintEditVisibility()
        // Control the visibility of a bunch of items
        private void setPrintEditVisibility(bool val)
        {
            // Shows or hides every control of the inset editor as a group, so none is left visible
            // alone.
            lblPrintName.Visible = val;
            lblPrintNameVal.Visible = val;
            lblInsets.Visible = val;
            btnHelp.Visible = val;
            lblLeft.Visible = val;
            lblRight.Visible = val;
            lblUpper.Visible = val;
            lblLower.Visible = val;
            tbLeft.Visible = val;
            tbRight.Visible = val;
            tbUpper.Visible = val;
            tbLower.Visible = val;
            btnSave.Visible = val;
        }
        /// =========================================


        /// =========================================
        /// Begin GUI Event Handler methods
        /// =========================================

        // dispose()
        // The ol' crufty garbage collector
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base Form disposes the controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // InitializeComponent()
        // Designer-generated construction code for the dialog
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PrintDialog));
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnPreview = new System.Windows.Forms.Button();
            this.lblPrintConfig = new System.Windows.Forms.Label();
            this.cbCurrPrinterConfig = new System.Windows.Forms.ComboBox();
            this.lblDivider = new System.Windows.Forms.Label();
            this.btnExtraDetails = new System.Windows.Forms.Button();
            this.gbNoPrintersCfgd = new System.Windows.Forms.GroupBox();
            this.lblNoPrinters3 = new System.Windows.Forms.Label();
            this.lblNoPrinters2 = new System.Windows.Forms.Label();
            this.lblNoPrinters1 = new System.Windows.Forms.Label();
            this.lblCurrPrinters = new System.Windows.Forms.Label();
            this.lbCurrPrinters = new System.Windows.Forms.ListBox();
            this.btnRemCfg = new System.Windows.Forms.Button();
            this.lblAvailPrinters = new System.Windows.Forms.Label();
            this.cbAvailPrinters = new System.Windows.Forms.ComboBox();
            this.lblPrintName = new System.Windows.Forms.Label();
            this.lblPrintNameVal = new System.Windows.Forms.Label();
            this.lblInsets = new System.Windows.Forms.Label();
            this.lblLeft = new System.Windows.Forms.Label();
            this.lblRight = new System.Windows.Forms.Label();
            this.lblUpper = new System.Windows.Forms.Label();
            this.lblLower = new System.Windows.Forms.Label();
            this.tbLeft = new System.Windows.Forms.TextBox();
            this.tbRight = new System.Windows.Forms.TextBox();
            this.tbUpper = new System.Windows.Forms.TextBox();
            this.tbLower = new System.Windows.Forms.TextBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.pdRoster = new System.Drawing.Printing.PrintDocument();
            this.gbNoPrintersCfgd.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnPrint
            // 
            this.btnPrint.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPrint.Location = new System.Drawing.Point(96, 88);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(64, 32);
            this.btnPrint.TabIndex = 0;
            this.btnPrint.Text = "Print";
            this.btnPrint.Click += new System.EventHandler(this.printRoster);
            // 
            // btnPreview
            // 
            this.btnPreview.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPreview.Location = new System.Drawing.Point(24, 88);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new System.Drawing.Size(64, 32);
            this.btnPreview.TabIndex = 1;
            this.btnPreview.Text = "Preview";
            this.btnPreview.Click += new System.EventHandler(this.previewDoc);
            // 
            // lblPrintConfig
            // 
            this.lblPrintConfig.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPrintConfig.Location = new System.Drawing.Point(24, 24);
            this.lblPrintConfig.Name = "lblPrintConfig";
            this.lblPrintConfig.Size = new System.Drawing.Size(152, 24);
            this.lblPrintConfig.TabIndex = 2;
            this.lblPrintConfig.Text = "Printer Configuration:";
            // 
            // cbCurrPrinterConfig
            // 
            this.cbCurrPrinterConfig.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbCurrPrinterConfig.Location = new System.Drawing.Point(24, 48);
            this.cbCurrPrinterConfig.Name = "cbCurrPrinterConfig";
            this.cbCurrPrinterConfig.Size = new System.Drawing.Size(200, 26);
            this.cbCurrPrinterConfig.TabIndex = 3;
            this.cbCurrPrinterConfig.Text = "Please select";
            // 
            // lblDivider
            // 
            this.lblDivider.Location = new System.Drawing.Point(-8, 144);
            this.lblDivider.Name = "lblDivider";
            this.lblDivider.Size = new System.Drawing.Size(360, 4);
            this.lblDivider.TabIndex = 4;
            this.lblDivider.Text = "________________________________________________________";
            this.lblDivider.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // btnExtraDetails
            // 
            this.btnExtraDetails.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExtraDetails.Location = new System.Drawing.Point(240, 125);
            this.btnExtraDetails.Name = "btnExtraDetails";
            this.btnExtraDetails.Size = new System.Drawing.Size(88, 21);
            this.btnExtraDetails.TabIndex = 5;
            this.btnExtraDetails.Text = @"/\\ Collapse";
            this.btnExtraDetails.Click += new System.EventHandler(this.collapseExpand);
            // 
            // gbNoPrintersCfgd
            // 
            this.gbNoPrintersCfgd.Controls.Add(this.lblNoPrinters3);
            this.gbNoPrintersCfgd.Controls.Add(this.lblNoPrinters2);
            this.gbNoPrintersCfgd.Controls.Add(this.lblNoPrinters1);
            this.gbNoPrintersCfgd.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gbNoPrintersCfgd.Location = new System.Drawing.Point(16, 16);
            this.gbNoPrintersCfgd.Name = "gbNoPrintersCfgd";
            this.gbNoPrintersCfgd.Size = new System.Drawing.Size(296, 104);
            this.gbNoPrintersCfgd.TabIndex = 6;
            this.gbNoPrintersCfgd.TabStop = false;
            this.gbNoPrintersCfgd.Text = "No Printers Configured";
            this.gbNoPrintersCfgd.Visible = false;
            // 
            // lblNoPrinters3
            // 
            this.lblNoPrinters3.Location = new System.Drawing.Point(8, 72);
            this.lblNoPrinters3.Name = "lblNoPrinters3";
            this.lblNoPrinters3.Size = new System.Drawing.Size(280, 24);
            this.lblNoPrinters3.TabIndex = 2;
            this.lblNoPrinters3.Text = "Configuring printers is both easy and fun!";
            // 
            // lblNoPrinters2
            // 
            this.lblNoPrinters2.Location = new System.Drawing.Point(8, 44);
            this.lblNoPrinters2.Name = "lblNoPrinters2";
            this.lblNoPrinters2.Size = new System.Drawing.Size(280, 24);
            this.lblNoPrinters2.TabIndex = 1;
            this.lblNoPrinters2.Text = "attempting to print a roster.";
            // 
            // lblNoPrinters1
            // 
            this.lblNoPrinters1.Location = new System.Drawing.Point(8, 24);
            this.lblNoPrinters1.Name = "lblNoPrinters1";
            this.lblNoPrinters1.Size = new System.Drawing.Size(280, 24);
            this.lblNoPrinters1.TabIndex = 0;
            this.lblNoPrinters1.Text = "Please configure at least one printer before";
            // 
            // lblCurrPrinters
            // 
            this.lblCurrPrinters.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCurrPrinters.Location = new System.Drawing.Point(8, 160);
            this.lblCurrPrinters.Name = "lblCurrPrinters";
            this.lblCurrPrinters.Size = new System.Drawing.Size(152, 24);
            this.lblCurrPrinters.TabIndex = 7;
            this.lblCurrPrinters.Text = "Current Printers";
            // 
            // lbCurrPrinters
            // 
            this.lbCurrPrinters.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCurrPrinters.ItemHeight = 18;
            this.lbCurrPrinters.Items.AddRange(new object[] {
            "Printer1",
            "Printer2"});
            this.lbCurrPrinters.Location = new System.Drawing.Point(8, 184);
            this.lbCurrPrinters.Name = "lbCurrPrinters";
            this.lbCurrPrinters.ScrollAlwaysVisible = true;
            this.lbCurrPrinters.Size = new System.Drawing.Size(144, 112);
            this.lbCurrPrinters.TabIndex = 8;
            this.lbCurrPrinters.SelectedIndexChanged += new System.EventHandler(this.editCurrPrinter);
            // 
            // btnRemCfg
            // 
            this.btnRemCfg.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRemCfg.Location = new System.Drawing.Point(8, 304);
            this.btnRemCfg.Name = "btnRemCfg";
            this.btnRemCfg.Size = new System.Drawing.Size(68, 21);
            this.btnRemCfg.TabIndex = 9;
            this.btnRemCfg.Text = "Remove";
            this.btnRemCfg.Click += new System.EventHandler(this.removeCurrSettings);
            // 
            // lblAvailPrinters
            // 
            this.lblAvailPrinters.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAvailPrinters.Location = new System.Drawing.Point(168, 160);
            this.lblAvailPrinters.Name = "lblAvailPrinters";
            this.lblAvailPrinters.Size = new System.Drawing.Size(152, 24);
            this.lblAvailPrinters.TabIndex = 10;
            this.lblAvailPrinters.Text = "Available Printers";
            // 
            // cbAvailPrinters
            // 
            this.cbAvailPrinters.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbAvailPrinters.Location = new System.Drawing.Point(168, 184);
            this.cbAvailPrinters.Name = "cbAvailPrinters";
            this.cbAvailPrinters.Size = new System.Drawing.Size(152, 24);
            this.cbAvailPrinters.TabIndex = 11;
            this.cbAvailPrinters.Text = "Please select";
            this.cbAvailPrinters.SelectedIndexChanged += new System.EventHandler(this.editSelPrinter);
            // 
            // lblPrintName
            // 
            this.lblPrintName.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPrintName.Location = new System.Drawing.Point(168, 216);
            this.lblPrintName.Name = "lblPrintName";
            this.lblPrintName.Size = new System.Drawing.Size(40, 16);
            this.lblPrintName.TabIndex = 12;
            this.lblPrintName.Text = "Name:";
            this.lblPrintName.Visible = false;
            // 
            // lblPrintNameVal
            // 
            this.lblPrintNameVal.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPrintNameVal.Location = new System.Drawing.Point(208, 216);
            this.lblPrintNameVal.Name = "lblPrintNameVal";
            this.lblPrintNameVal.Size = new System.Drawing.Size(112, 16);
            this.lblPrintNameVal.TabIndex = 13;
            this.lblPrintNameVal.Text = "xxx";
            this.lblPrintNameVal.Visible = false;
            // 
            // lblInsets
            // 
            this.lblInsets.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInsets.Location = new System.Drawing.Point(168, 236);
            this.lblInsets.Name = "lblInsets";
            this.lblInsets.Size = new System.Drawing.Size(40, 16);
            this.lblInsets.TabIndex = 14;
            this.lblInsets.Text = "Insets:";
            this.lblInsets.Visible = false;
            // 
            // lblLeft
            // 
            this.lblLeft.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLeft.Location = new System.Drawing.Point(168, 256);
            this.lblLeft.Name = "lblLeft";
            this.lblLeft.Size = new System.Drawing.Size(40, 16);
            this.lblLeft.TabIndex = 15;
            this.lblLeft.Text = "Left";
            this.lblLeft.Visible = false;
            // 
            // lblRight
            // 
            this.lblRight.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRight.Location = new System.Drawing.Point(208, 256);
            this.lblRight.Name = "lblRight";
            this.lblRight.Size = new System.Drawing.Size(40, 16);
            this.lblRight.TabIndex = 16;
            this.lblRight.Text = "Right";
            this.lblRight.Visible = false;
            // 
            // lblUpper
            // 
            this.lblUpper.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUpper.Location = new System.Drawing.Point(248, 256);
            this.lblUpper.Name = "lblUpper";
            this.lblUpper.Size = new System.Drawing.Size(40, 16);
            this.lblUpper.TabIndex = 17;
            this.lblUpper.Text = "Upper";
            this.lblUpper.Visible = false;
            // 
            // lblLower
            // 
            this.lblLower.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLower.Location = new System.Drawing.Point(288, 256);
            this.lblLower.Name = "lblLower";
            this.lblLower.Size = new System.Drawing.Size(40, 16);
            this.lblLower.TabIndex = 18;
            this.lblLower.Text = "Lower";
            this.lblLower.Visible = false;
            // 
            // tbLeft
            // 
            this.tbLeft.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbLeft.Location = new System.Drawing.Point(168, 272);
            this.tbLeft.Name = "tbLeft";
            this.tbLeft.Size = new System.Drawing.Size(40, 20);
            this.tbLeft.TabIndex = 19;
            this.tbLeft.Text = "1.0";
            this.tbLeft.Visible = false;
            // 
            // tbRight
            // 
            this.tbRight.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbRight.Location = new System.Drawing.Point(208, 272);
            this.tbRight.Name = "tbRight";
            this.tbRight.Size = new System.Drawing.Size(40, 20);
            this.tbRight.TabIndex = 20;
            this.tbRight.Text = "1.0";
            this.tbRight.Visible = false;
            // 
            // tbUpper
            // 
            this.tbUpper.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbUpper.Location = new System.Drawing.Point(248, 272);
            this.tbUpper.Name = "tbUpper";
            this.tbUpper.Size = new System.Drawing.Size(40, 20);
            this.tbUpper.TabIndex = 21;
            this.tbUpper.Text = "1.0";
            this.tbUpper.Visible = false;
            // 
            // tbLower
            // 
            this.tbLower.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbLower.Location = new System.Drawing.Point(288, 272);
            this.tbLower.Name = "tbLower";
            this.tbLower.Size = new System.Drawing.Size(40, 20);
            this.tbLower.TabIndex = 22;
            this.tbLower.Text = "1.0";
            this.tbLower.Visible = false;
            // 
            // btnHelp
            // 
            this.btnHelp.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnHelp.Location = new System.Drawing.Point(208, 232);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(50, 23);
            this.btnHelp.TabIndex = 23;
            this.btnHelp.Text = "(Help)";
            this.btnHelp.Visible = false;
            this.btnHelp.Click += new System.EventHandler(this.showHelpMsg);
            // 
            // btnSave
            // 
            this.btnSave.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSave.Location = new System.Drawing.Point(200, 296);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(98, 24);
            this.btnSave.TabIndex = 24;
            this.btnSave.Text = "Save Changes";
            this.btnSave.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnSave.Visible = false;
            this.btnSave.Click += new System.EventHandler(this.saveCurrPrinterCfg);
            // 
            // pdRoster
            // 
            this.pdRoster.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printRosterFromScratch);
            // 
            // PrintDialog
            // 
            this.AcceptButton = this.btnPrint;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(336, 342);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.tbLower);
            this.Controls.Add(this.tbUpper);
            this.Controls.Add(this.tbRight);
            this.Controls.Add(this.tbLeft);
            this.Controls.Add(this.lblLower);
            this.Controls.Add(this.lblUpper);
            this.Controls.Add(this.lblRight);
            this.Controls.Add(this.lblLeft);
            this.Controls.Add(this.lblInsets);
            this.Controls.Add(this.lblPrintNameVal);
            this.Controls.Add(this.lblPrintName);
            this.Controls.Add(this.cbAvailPrinters);
            this.Controls.Add(this.lblAvailPrinters);
            this.Controls.Add(this.btnRemCfg);
            this.Controls.Add(this.lbCurrPrinters);
            this.Controls.Add(this.lblCurrPrinters);
            this.Controls.Add(this.btnExtraDetails);
            this.Controls.Add(this.lblDivider);
            this.Controls.Add(this.cbCurrPrinterConfig);
            this.Controls.Add(this.lblPrintConfig);
            this.Controls.Add(this.btnPreview);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.gbNoPrintersCfgd);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PrintDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Print Roster";
            this.gbNoPrintersCfgd.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        // printRoster()
        // Hit the "Print" button, print
        private void printRoster(object sender, System.EventArgs e)
        {
            // Same path as Preview, but sends the document to a printer.
            printOrPreview(true);
        }

        // showHelpMsg()
        // Show a pop-up message with an "Insets" explanation
        private void showHelpMsg(object sender, System.EventArgs e)
        {
            MessageBox.Show("The \"Insets\" represent the maximum number of inches "+
                "of whitespace your printer would leave (on the Left, Right, Upper, and"+
                " Lower edges of the as-yet mentioned page) were it to print a completely"+
                " full, 8.5x11 sheet of ink. \n\nIf you're not sure how to extract this"+
                " value, guess, experiment, and refine until you have it right.", "Concise Help");
        }

        // editCurrPrinter()
        // Do some data coupling on-the-fly
        private void editCurrPrinter(object sender, System.EventArgs e)
        {
            // Items in lbCurrPrinters were added in the same order as cfgdPrinters, so this index
            // selects the matching PrinterConfig.
            int index = lbCurrPrinters.SelectedIndex;
            // -1 occurs when clearEditArea resets the selection, which raises this event again.
            if (index == -1)
                return; // Currently invalid config

            // currPC refers to the stored object, so saving changes it in place instead of adding
            // a new entry.
            currPC = (PrinterConfig)cfgdPrinters[index];
            lblPrintNameVal.Text = currPC.printerName;
            tbLeft.Text = currPC.left.ToString();
            tbRight.Text = currPC.right.ToString();
            tbUpper.Text = currPC.upper.ToString();
            tbLower.Text = currPC.lower.ToString();
            
            setPrintEditVisibility(true);
        }

        // saveCurrPrinterCfg()
        // Save the changes we made
        // Need to ensure all lists match up as well!
        private void saveCurrPrinterCfg(object sender, System.EventArgs e)
        {
            // Is this a new printer config?
            bool newCfgPrinter = !lbCurrPrinters.Items.Contains(currPC.ToString());
            double inset;
            // Each text box is only checked here; the parsed value is thrown away, and the first
            // failure stops the check and leaves currPC unchanged.
            if (!Double.TryParse(tbLeft.Text, out inset) || !Double.TryParse(tbRight.Text, out inset)
                || !Double.TryParse(tbUpper.Text, out inset) || !Double.TryParse(tbLower.Text, out inset))
            {
                MessageBox.Show("Please enter a _number_ for each inset.");
                return;
            }
            // The same texts are parsed again, now known to succeed, and narrowed to float.
            currPC.left = (float)Double.Parse(tbLeft.Text);
            currPC.right = (float)Double.Parse(tbRight.Text);
            currPC.upper = (float)Double.Parse(tbUpper.Text);
            currPC.lower = (float)Double.Parse(tbLower.Text);

            // For an existing configuration the name is already gone from this box, so the removal
            // does nothing.
            cbAvailPrinters.Items.Remove(currPC.printerName);
            cbAvailPrinters.SelectedIndex = -1;
            if (cbAvailPrinters.Items.Count == 0)
                cbAvailPrinters.Text = "(None remaining)";
            else
                cbAvailPrinters.Text = "Please select";

            // A new configuration is appended to all three lists together so their indexes stay
            // aligned.
            if (newCfgPrinter)
            {
                cfgdPrinters.Add(currPC);
                cbCurrPrinterConfig.Items.Add(currPC.ToString());
                lbCurrPrinters.Items.Add(currPC.ToString());
            }

            // Saved to the database before the edit area drops its reference to currPC.
            currPC.saveToDB();
            clearEditArea();
        }

        // removeCurrSettings()
        // Remove the current printer configuration
        private void removeCurrSettings(object sender, System.EventArgs e)
        {
            // Null when nothing is selected for editing.
            if (currPC == null)
                return; // Not valid

            // Taken out of all three lists, and its printer name goes back to the available ones.
            cfgdPrinters.Remove(currPC);
            cbCurrPrinterConfig.Items.Remove(currPC.ToString());
            lbCurrPrinters.Items.Remove(currPC.ToString());
            cbAvailPrinters.Items.Add(currPC.printerName);
            cbAvailPrinters.SelectedIndex = -1;
            cbAvailPrinters.Text = "Please select";
            // The configuration is disabled through PrinterConfig before clearEditArea sets currPC
            // to null.
            currPC.disable();
            clearEditArea();
        }

        // clearEditArea()
        // Clear the "saving" area
        private void clearEditArea()
        {
            // Raises editCurrPrinter with -1, which returns at once.
            lbCurrPrinters.SelectedIndex = -1;
            setPrintEditVisibility(false);
            currPC = null;
            // The print controls are shown again only while at least one configuration remains.
            if (cbCurrPrinterConfig.Items.Count == 0)
                showNoPrinterMsg();
            else
                showIsPrinterMsg();
        }

        // collapseExpands()
        // Does what it's called
        private void collapseExpand(object sender, System.EventArgs e)
        {
            // Height alone decides the state, because expandForm and collapseForm set the whole
            // size to one of the two stored sizes.
            if (Size.Height == biggestSize.Height)
                collapseForm();
            else
                expandForm();
        }

        // editSelPrinter()
        // Set up an "unsaved" instance of a printer config for editing
        private void editSelPrinter(object sender, System.EventArgs e)
        {
            // -1 occurs when other methods clear this box's selection.
            int index = cbAvailPrinters.SelectedIndex;
            if (index == -1)
                return; // Currently invalid config

            // A fresh configuration with 1-inch insets on every side; it joins the lists only when
            // saveCurrPrinterCfg runs.
            currPC = new PrinterConfig((string)cbAvailPrinters.Items[index], 1f, 1f, 1f, 1f);
            lblPrintNameVal.Text = currPC.printerName;
            tbLeft.Text = currPC.left.ToString();
            tbRight.Text = currPC.right.ToString();
            tbUpper.Text = currPC.upper.ToString();
            tbLower.Text = currPC.lower.ToString();
            
            setPrintEditVisibility(true);
        }

        // previewDoc()
        // Hit the preview button, show "preview"
        private void previewDoc(object sender, System.EventArgs e)
        {
            // Shares margin setup with printing and differs only in the dialog that follows.
            printOrPreview(false);
        }

        /// <summary>
        /// Sets margins from the chosen configuration, then either asks for a printer and prints,
        /// or opens a preview.
        /// </summary>
        private void printOrPreview(bool print) {
            // The warning appears before the selection is checked, so it shows even when nothing
            // is then printed.
            if (recompute) {
                MessageBox.Show("Warning: Printing and previewing can take up to " +
                    "FIVE minutes per roster. \nSorry for the delay; your computer is NOT crashing.");
            }
            // Get the printer configuration to use
            int index = cbCurrPrinterConfig.SelectedIndex;
            // No configuration chosen in the combo box: nothing is printed or previewed.
            if (index == -1)
                return; // Invalid config

            // The combo box index matches cfgdPrinters because both were filled in the same order.
            PrinterConfig currPrinter = (PrinterConfig)cfgdPrinters[index];
            // We need to convert from inches to hundreths of inches
            pdRoster.DefaultPageSettings.Margins = new Margins(
					(int)Math.Ceiling(currPrinter.left * 100f),
					(int)Math.Ceiling(currPrinter.right * 100f),
					(int)Math.Ceiling(currPrinter.upper * 100f),
					(int)Math.Ceiling(currPrinter.lower * 100f));
            // StandardPrintController prints without the default progress window.
            pdRoster.PrintController = new StandardPrintController();

            if (print)
            {
                // Fully qualified because this form is itself named PrintDialog.
                System.Windows.Forms.PrintDialog pdSetup = new System.Windows.Forms.PrintDialog();
                pdSetup.Document = pdRoster;

                // Show it
                if (pdSetup.ShowDialog() == DialogResult.OK)
                    pdRoster.Print();
            }
            else
            {
                PrintPreviewDialog ppDialog = new PrintPreviewDialog();
                ppDialog.Document = pdRoster;
                ppDialog.FormBorderStyle = FormBorderStyle.Fixed3D;
                // The preview opens near the top-left of the screen at the same size as this
                // dialog.
                ppDialog.SetBounds(20, 20, Width, Height);
                ppDialog.ShowDialog();
                // The preview window is disposed after it closes.
                ppDialog.Dispose();
            }
        }

        // printRosterFromScratch()
        // Let's print a sick-ass roster this time
        private void printRosterFromScratch(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // Compute people from memory
            if (recompute)
            {
                // Cleared first, so a later preview or print reuses the arrays built here.
                recompute = false;

                // e.HasMorePages is never set, so each print or preview renders this handler for a
                // single page.
                int n = studentRecords.Count;
                studentNames = new string[n];
                campsiteNames = new string[n];
                // Every cell is reset to false below before the days are marked.
                attendance = new bool[n, 5];
                // Make requirement names
                ArrayList reqs = WorkRecord.getPrintables(currClass.currBadge, studentRecords);
                reqNames = new string[reqs.Count];
                longestReqName = "";
                for (int i = 0; i < reqs.Count; i++)
                {
                    reqs[i] = WorkRecord.getFullyQualifiedName((REQUIREMENTS)reqs[i]);
                    // Longest by character count; on a tie the first name found is kept.
                    if (((string)reqs[i]).Length > longestReqName.Length)
                        longestReqName = (string)reqs[i];
                }
                // Sorted after the longest name is found, so reqNames and the passedReqs columns
                // follow the sorted order.
                reqs.Sort();
                for (int i = 0; i < reqs.Count; i++)
                    reqNames[i] = (string)reqs[i];

                // currClass is global to this dialog
                firstDay = 0;
                try
                {
                    // A missing or non-numeric start day leaves firstDay at 0.
                    firstDay = Int32.Parse(currClass.generalInfo.START_DAY);
                }
                catch (Exception)
                {
                    // Ignore it (for now)
                }

                // Arrays are filled by student position, so row i of each array is the same
                // student.
                for (int i = 0; i < n; i++)
                {
                    StudentInClass currSIC = (StudentInClass)studentRecords[i];

                    StudentInClass.StudentRow student = currSIC.getStudentRow();
                    studentNames[i] = student.name;
                    campsiteNames[i] = student.site;

                    for (int j = 0; j < 5; j++)
                        attendance[i, j] = false;
                    Match m;
                    // Each match is a digit from 1 to 5 followed by a space; a digit with no
                    // trailing space, such as one ending the string, is not counted.
                    for (m = Regex.Match(student.days, @"[1-5] "); m.Success; m = m.NextMatch())
                    {
                        // Day number d maps to column d - 1 + firstDay; with firstDay 2, "3 "
                        // marks column 4, and "4 " gives 5, which is too large and only produces
                        // the message.
                        int toMark = Int32.Parse(m.Value.Trim()) - 1 + firstDay;
                        if (toMark > 4)
                            MessageBox.Show("Invalid day: " + (toMark - firstDay) + "\n" +
                                "...when combined with starting day: " + Utility.LongDayInitials[firstDay]);
                        else
                            attendance[i, toMark] = true;
                    }
                }

                // Compute requirements passed
                passedReqs = new bool[n, reqNames.Length];
                studentsPassed = new bool[n];
                numPass = 0;
                for (int i = 0; i < n; i++)
                {
                    StudentInClass currSIC = (StudentInClass)studentRecords[i];

                    StudentInClass.StudentRow student = currSIC.getStudentRow();

                    bool thisPasses = true;
                    for (int j = 0; j < reqNames.Length; j++)
                    {
                        // Passed means the name is not an entry of the comma-separated
                        // workremaining list; with "1a, 2b" the name "2b" is found, so it is not
                        // passed, while "12b" would not match it. Regex.Escape keeps punctuation
                        // in names literal.
                        passedReqs[i, j] = !(Regex.Match(student.workremaining, @"(^|,)\s*" + Regex.Escape(reqNames[j]) + @"\s*(,|$)").Success);
                        if (!passedReqs[i, j])
                            thisPasses = false;
                    }
                    // A student passes only if every requirement column is true; with no
                    // requirements, every student passes.
                    studentsPassed[i] = thisPasses;
                    if (thisPasses)
                        numPass++;
                }
            }// END if (recompute)

            // Do the actual printing
            Utility.printRoster(e.Graphics, e.MarginBounds,
                studentNames, campsiteNames, attendance, passedReqs, studentsPassed,
                // [0,_] is first column, [1,_] is second column, etc.
                reqNames,
                currClass.courseInfo.NAME,
                currClass.instructor.generalInfo.N_GIVEN + " " +
                    currClass.instructor.generalInfo.N_FAMILY,
                currClass.generalInfo.TIMESLOT,
                currClass.generalInfo.C_WEEK,
                currClass.generalInfo.C_YEAR,
                numPass, studentsPassed.Length - numPass, longestReqName, firstDay);
        }
    }//End class PrintDialog
}
