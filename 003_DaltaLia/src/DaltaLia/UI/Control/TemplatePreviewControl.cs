using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DaltaLia.UI.Control
{
    /// <summary>
    /// Control that will show preview of the messages that will be send out.
    /// </summary>
    public class TemplatePreviewControl : System.Windows.Forms.UserControl
    {
        private string[,] toList = null;
        private ArrayList messageList = new System.Collections.ArrayList();
        private Form baseWindow = null;


        /// <summary>
        /// Constructs a new Template preview control.
        /// </summary>
        public TemplatePreviewControl()
        {
            InitializeComponent();
        }

        public Form ParentWindow
        {
            get { return this.baseWindow; }
            set { this.baseWindow = value; }
        }

        /// <summary>
        /// Shows one row per address, all with the same sender, text and delivery time.
        /// </summary>
        internal void initiatePreview(ExcelAddin.Rest.Entity.Msisdn msisdn, 
            List<string> addressList, string message, DateTime? deliverAtDateTime)
        {

            // Previous rows are cleared first, so calling any overload replaces the preview
            // instead of adding to it.
            resetList();

            // Create the deliver at string.
            string deliverAtString = null;
            if (deliverAtDateTime != null && deliverAtDateTime.HasValue)
            {
                // The time is always formatted with en-GB "G" (day before month, with seconds),
                // whatever the user's culture is.
                CultureInfo cultureInfo = new System.Globalization.CultureInfo("en-GB");
                deliverAtString = deliverAtDateTime.Value.ToString("G", cultureInfo);
            }

            // Run through the address list.
            int itemsAdded = 0;
            foreach (string address in addressList)
            {
                string[] items = new string[] { msisdn.msisdn, address, message, deliverAtString };
                // Image index 0 is the single icon in previewImageList. The source number becomes
                // the item text, and because sendList sorts ascending, rows are ordered by that
                // text rather than by input order.
                var listViewItem = new ListViewItem(items, 0);
                this.sendList.Items.Add(listViewItem);

                // This limit is checked after the row is added, and the post-increment compares
                // the count from before this row.
                if (itemsAdded++ >= 50)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Each message supplies its own source, address and delivery time.
        /// </summary>
        internal void initiatePreview(List<DaltaLia.UI.Utils.P1ExcelMessage> list)
        {
            resetList();

            // Run through the message list.
            int itemsAdded = 0;
            foreach (DaltaLia.UI.Utils.P1ExcelMessage message in list)
            {
                // A null fourth entry leaves the Delivery Time cell empty when the message has no
                // delivery time.
                string[] items = new string[] { message.Source.msisdn, message.Address, message.Message, null };
                String deliverAtString = null;
                if (message.DeliverAt != null && message.DeliverAt.HasValue)
                {
                    CultureInfo cultureInfo = new System.Globalization.CultureInfo("en-GB");
                    deliverAtString = message.DeliverAt.Value.ToString("G", cultureInfo);
                    items[3] = deliverAtString;
                }
                var listViewItem = new ListViewItem(items, 0);
                this.sendList.Items.Add(listViewItem);

                if (itemsAdded++ >= 50)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Pairs messages with addresses by index. No row limit is applied here.
        /// </summary>
        internal void initiatePreview(ExcelAddin.Rest.Entity.Msisdn msisdn, List<string> addressList,
            List<string> messagelist, DateTime? deliverAtDateTime)
        {

            resetList();

            // Create the deliver at string.
            string deliverAtString = null;
            if (deliverAtDateTime != null && deliverAtDateTime.HasValue)
            {
                CultureInfo cultureInfo = new System.Globalization.CultureInfo("en-GB");
                deliverAtString = deliverAtDateTime.Value.ToString("G", cultureInfo);
            }

            // Run through the message list.
            for (int loopCounter = 0; loopCounter < messagelist.Count; loopCounter++)
            {
                string finAddress = null;
                // A single address is used as the recipient of every message.
                if (addressList.Count == 1)
                {
                    // Only one number.
                    finAddress = addressList[0];
                }
                else
                {
                    // Otherwise addressList must have at least as many entries as messagelist, or
                    // indexing throws.
                    finAddress = addressList[loopCounter];
                }

                string message = messagelist[loopCounter];
                string[] items = new string[] { msisdn.msisdn, finAddress, message, deliverAtString };
                var listViewItem = new ListViewItem(items, 0);
                this.sendList.Items.Add(listViewItem);
            }
        }

        public void test()
        {
            for (int i = 0; i < 1; i++)
            {
                string[] row1 = new string[] { "test", "msgItem" };
                var listViewItem = new ListViewItem(row1, i);
                this.sendList.Items.Add(listViewItem);

            }
        }

        /// <summary>
        /// Clean up resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TemplatePreviewControl));
            this.sendList = new System.Windows.Forms.ListView();
            this.p1SourceColumn = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.p1DestinationColumn = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.p1MessageColumn = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.deliverAtColumn = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.previewImageList = new System.Windows.Forms.ImageList(this.components);
            this.infoLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // sendList
            // 
            this.sendList.BackColor = System.Drawing.SystemColors.Window;
            this.sendList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.sendList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.p1SourceColumn,
            this.p1DestinationColumn,
            this.p1MessageColumn,
            this.deliverAtColumn});
            this.sendList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sendList.GridLines = true;
            this.sendList.Location = new System.Drawing.Point(3, 3);
            this.sendList.Name = "sendList";
            this.sendList.Size = new System.Drawing.Size(475, 244);
            this.sendList.SmallImageList = this.previewImageList;
            this.sendList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.sendList.TabIndex = 1;
            this.sendList.UseCompatibleStateImageBehavior = false;
            this.sendList.View = System.Windows.Forms.View.Details;
            // 
            // p1SourceColumn
            // 
            this.p1SourceColumn.Text = "Source";
            this.p1SourceColumn.Width = 110;
            // 
            // p1DestinationColumn
            // 
            this.p1DestinationColumn.Text = "Destination";
            this.p1DestinationColumn.Width = 110;
            // 
            // p1MessageColumn
            // 
            this.p1MessageColumn.Text = "Message";
            this.p1MessageColumn.Width = 200;
            // 
            // deliverAtColumn
            // 
            this.deliverAtColumn.Text = "Delivery Time";
            this.deliverAtColumn.Width = 90;
            // 
            // previewImageList
            // 
            this.previewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("previewImageList.ImageStream")));
            this.previewImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.previewImageList.Images.SetKeyName(0, "email128.png");
            // 
            // infoLabel
            // 
            this.infoLabel.AutoSize = true;
            this.infoLabel.Location = new System.Drawing.Point(3, 250);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(251, 13);
            this.infoLabel.TabIndex = 2;
            this.infoLabel.Text = "Preview is limited to show only the first 50 messages";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.infoLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.sendList, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 94.95968F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5.040323F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(481, 264);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // TemplatePreviewControl
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "TemplatePreviewControl";
            this.Size = new System.Drawing.Size(481, 264);
            this.VisibleChanged += new System.EventHandler(this.visibleChanged);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        void visibleChanged(object sender, EventArgs e)
        {
        }

        private System.Windows.Forms.ListView sendList;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList previewImageList;
        private System.Windows.Forms.ColumnHeader p1DestinationColumn;
        private System.Windows.Forms.ColumnHeader p1MessageColumn;
        private System.Windows.Forms.Label infoLabel;
        private System.Windows.Forms.ColumnHeader deliverAtColumn;
        private System.Windows.Forms.ColumnHeader p1SourceColumn;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

        public string[,] ToList
        {
            get { return this.toList; }
            set { this.toList = value; }
        }

        public ArrayList MessageList
        {
            get { return this.messageList; }
            set { this.messageList = value; }
        }

        /// <summary>
        /// Only the visible rows are removed. ToList and MessageList are left unchanged.
        /// </summary>
        public void resetList()
        {
            this.sendList.Items.Clear();
        }
    }
}
