/*
 * A Windows Forms user control that previews outgoing messages as rows in a details-view list with
 * Source, Destination, Message and Delivery Time columns. Each initiatePreview overload first
 * clears the rows through resetList, then adds one row per message. An optional delivery time is
 * formatted with the en-GB "G" pattern, which puts the day before the month. Because the list
 * sorts ascending on the first column, rows show in source order rather than insertion order.
 */
using DaltaLia.UI.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DaltaLia.UI.Control
{
	public class TemplatePreviewControl : UserControl
	{
		private ListView sendList;

		private string[,] toList;
		private IContainer components;
		private ImageList previewImageList;
		private ColumnHeader p1DestinationColumn;
		private ColumnHeader p1MessageColumn;

		private ArrayList messageList = new ArrayList();
		private Form baseWindow = null;

		private ToolTip toolTip = new ToolTip();
		private Label infoLabel;
		private ColumnHeader deliverAtColumn;
		private ColumnHeader p1SourceColumn;
		private ListViewItem.ListViewSubItem currentSubItem = new ListViewItem.ListViewSubItem();

		private TableLayoutPanel tableLayoutPanel1;

		/// <summary>
		/// Column widths are set as fractions of the panel width after InitializeComponent has
		/// sized it. With the designer width of 689 this gives 172, 172, 275 and 254 pixels, which
		/// replace the designer widths.
		/// </summary>
		public TemplatePreviewControl()
		{
			InitializeComponent();
			int width = this.tableLayoutPanel1.Width;
			this.p1SourceColumn.Width = (int)(0.25 * width);
			this.p1DestinationColumn.Width = (int)(0.25 * width);
			this.p1MessageColumn.Width = (int)(0.4 * width);
			this.deliverAtColumn.Width = (int)(0.37 * width);
		}

		public Form ParentWindow
		{
			get { return this.baseWindow; }
			set { this.baseWindow = value; }
		}

		/// <summary>
		/// Builds one row per address, each with the same source msisdn and message. The fourth
		/// cell stays null when no delivery time is given.
		/// </summary>
		internal void initiatePreview(Drarodor.Rest.Entity.Msisdn msisdn, List<string> addressList, string message, DateTime? deliverAtDateTime)
		{
			resetList();
			sendList.ShowItemToolTips = true;

			this.toolTip.SetToolTip(this.sendList, " ");

			string DeliverAt = null;

			if (deliverAtDateTime.HasValue && deliverAtDateTime != null)
			{
				CultureInfo ci = new CultureInfo("en-GB");
				DeliverAt = deliverAtDateTime.Value.ToString("G", ci);
			}

			foreach (string address in addressList)
			{
				
				string[] sArray = new string[] {  msisdn.msisdn, address, message, null};
                if(DeliverAt != null)
                {
					sArray = new string[] { msisdn.msisdn, address, message, DeliverAt};
				}
				ListViewItem m = new ListViewItem(sArray, 0);
				sendList.Items.Add(m);
			}
		}

		/// <summary>
		/// Maps a point to a cell by adding up row heights, then column widths, until the running
		/// total passes the point. Absolute styles add their size, Percent styles add their share
		/// of the panel, and AutoSize adds an even share. If no total passes the point, that index
		/// stays 0. For example, at the designer height of 545 the first row ends at 517, so Y =
		/// 520 falls in row 1.
		/// </summary>
		private TableLayoutPanelCellPosition GetCellPosition(TableLayoutPanel panel, Point p)
		{
			TableLayoutPanelCellPosition tlpcp = new TableLayoutPanelCellPosition(0, 0);
			var size = panel.Size;
			// Integer division runs before the conversion to float, so any remainder is dropped.
			SizeF cellSize = new SizeF(size.Width / panel.ColumnCount, size.Height / panel.RowCount);

			float tempH = 0;
			for (int r = 0; r < panel.RowCount; r++)
			{
				var hType = panel.RowStyles[r].SizeType;
				var h = panel.RowStyles[r].Height;

				switch (hType)
				{
					case SizeType.Absolute:
						tempH += h;
						break;
					case SizeType.Percent:
						tempH += h / 100 * size.Height;
						break;
					case SizeType.AutoSize:
						tempH += cellSize.Height;
						break;
				}
				if ((int)tempH > p.Y)
				{
					tlpcp.Row = r;
					break;
				}
			}

			float tempW = 0;
			for (int c = 0; c < panel.ColumnCount; c++)
			{
				var wType = panel.ColumnStyles[c].SizeType;
				var w = panel.ColumnStyles[c].Width;

				switch (wType)
				{
					case SizeType.Absolute:
						tempW += w;
						break;
					case SizeType.Percent:
						tempW += w / 100 * size.Width;
						break;
					case SizeType.AutoSize:
						tempW += cellSize.Width;
						break;
				}
				if ((int)tempW > p.X)
				{
					tlpcp.Column = c;
					break;
				}
			}
			return tlpcp;
		}

		/// <summary>
		/// Adds one row per spreadsheet entry, each with its own source, address, message and
		/// optional delivery time.
		/// </summary>
		internal void initiatePreview(List<UI.Utils.P1ExcelMessage> list)
		{
			resetList();
			foreach (P1ExcelMessage p1ExcelMessage in list)
			{
				string DeliverAt = null;

				string[] sArray = new string[] { p1ExcelMessage.Source.msisdn, p1ExcelMessage.Address, p1ExcelMessage.Message, null };
				if (p1ExcelMessage.DeliverAt.HasValue)
				{
					if (p1ExcelMessage.DeliverAt.HasValue)
					{
						CultureInfo ci = new CultureInfo("en-GB");
						DeliverAt = p1ExcelMessage.DeliverAt.Value.ToString("G", ci);
						sArray = new string[] { p1ExcelMessage.Source.msisdn, p1ExcelMessage.Address, p1ExcelMessage.Message, DeliverAt };
					}
				}

				ListViewItem m = new ListViewItem(sArray, 0);
				sendList.Items.Add(m);
			}
		}


		/// <summary>
		/// Pairs messages with addresses by index, and the loop count comes from messagelist. A
		/// single address is reused for every message. Otherwise addressList needs at least as many
		/// entries as messagelist, or the indexer throws ArgumentOutOfRangeException.
		/// </summary>
		internal void initiatePreview(Drarodor.Rest.Entity.Msisdn msisdn, List<string> addressList, List<string> messagelist, DateTime? deliverAtDateTime)
		{
			resetList();

			string DeliverAt = null;

			if (deliverAtDateTime.HasValue && deliverAtDateTime != null)
			{
				CultureInfo ci = new CultureInfo("en-GB");
				DeliverAt = deliverAtDateTime.Value.ToString("G", ci);
			}

			for (int i = 0; i < messagelist.Count; i++)
			{
				string address = null;
				if (addressList.Count == 1)
				{
					address = addressList[0];
				}
				else
				{
					address = addressList[i];
				}
				string message = messagelist[i];

				string[] sArray = new string[] { msisdn.msisdn, address, message, null};
				if (DeliverAt != null)
				{
					sArray = new string[] { msisdn.msisdn, address, message, DeliverAt };
				}

				ListViewItem m = new ListViewItem(sArray, 0);
				sendList.Items.Add(m);
			}
		}

		/// <summary>
		/// Adds one row that fills only the first two columns.
		/// </summary>
		public void test()
		{
			for (int i = 0; i < 1; i++)
			{
				var lvi = new ListViewItem(new[] { "test", "msgItem" }, 0);
				sendList.Items.Add(lvi);
			}
		}

		/// <summary>
		/// components holds the image list, so disposing it frees the preview icons.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TemplatePreviewControl));
			this.sendList = new System.Windows.Forms.ListView();
			this.p1SourceColumn = new System.Windows.Forms.ColumnHeader();
			this.p1DestinationColumn = new System.Windows.Forms.ColumnHeader();
			this.p1MessageColumn = new System.Windows.Forms.ColumnHeader();
			this.deliverAtColumn = new System.Windows.Forms.ColumnHeader();
			this.previewImageList = new System.Windows.Forms.ImageList(this.components);
			this.infoLabel = new System.Windows.Forms.Label();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// sendList
			// 
			this.sendList.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.sendList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.sendList.BackColor = System.Drawing.SystemColors.Window;
			this.sendList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.sendList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.p1SourceColumn,
            this.p1DestinationColumn,
            this.p1MessageColumn,
            this.deliverAtColumn});
			this.sendList.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.sendList.GridLines = true;
			this.sendList.Location = new System.Drawing.Point(3, 3);
			this.sendList.Name = "sendList";
			this.sendList.Size = new System.Drawing.Size(683, 511);
			this.sendList.SmallImageList = this.previewImageList;
			this.sendList.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.sendList.TabIndex = 1;
			this.sendList.UseCompatibleStateImageBehavior = false;
			this.sendList.View = System.Windows.Forms.View.Details;
			// 
			// p1SourceColumn
			// 
			this.p1SourceColumn.Text = "Source";
			this.p1SourceColumn.Width = 150;
			// 
			// p1DestinationColumn
			// 
			this.p1DestinationColumn.Text = "Destination";
			this.p1DestinationColumn.Width = 150;
			// 
			// p1MessageColumn
			// 
			this.p1MessageColumn.Text = "Message";
			this.p1MessageColumn.Width = 250;
			// 
			// deliverAtColumn
			// 
			this.deliverAtColumn.Text = "Delivery Time";
			this.deliverAtColumn.Width = 150;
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
			this.infoLabel.Location = new System.Drawing.Point(3, 517);
			this.infoLabel.Name = "infoLabel";
			this.infoLabel.Size = new System.Drawing.Size(0, 17);
			this.infoLabel.TabIndex = 2;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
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
			this.tableLayoutPanel1.Size = new System.Drawing.Size(689, 545);
			this.tableLayoutPanel1.TabIndex = 3;
			// 
			// TemplatePreviewControl
			// 
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "TemplatePreviewControl";
			this.Size = new System.Drawing.Size(689, 545);
			this.VisibleChanged += new System.EventHandler(this.visibleChanged);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);

		}

		private void visibleChanged(object sender, EventArgs e)
		{
		}

		public string[,] ToList
		{
			get
			{
				return this.toList;
			}
			set
			{
				this.toList = value;
			}
		}

		public ArrayList MessageList
		{
			get { return this.messageList; }
			set { this.messageList = value; }
		}

		/// <summary>
		/// Removes the rows only; the columns and the tooltip setting stay in place.
		/// </summary>
		public void resetList()
		{
			this.sendList.Items.Clear();
		}
	}
}
