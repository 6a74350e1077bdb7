/*
 * A dialog that sends one typed text to every address in a range of the worksheet. The constructor
 * either closes at once for want of credentials or builds the layout and starts the hosted
 * SendBasicControl. Send reads the control's From, To, text and delivery values, checks them and
 * waits for TemplateUtil to queue the message. Every way of closing the form runs the FormClosed
 * handler, which stops the control's selection listener.
 */
using DaltaLia.UI.Utils;
using Drarodor.Rest.Entity;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using log4net;

namespace DaltaLia.UI.ExcelForm
{
    /// <summary>
    /// Quick send (Ctrl+M): one text from one sender to the addresses in the selected cells.
    /// SendBasicControl, in its compose-form mode, carries From, To (following the Excel
    /// selection), Deliver at and the text; Send queues the message through TemplateUtil and the
    /// send timer delivers it.
    /// </summary>
    public class SendQuickForm : Form
    {
        /// <summary>
        /// The same instance both queues the message and is handed to SendFormUtil.showError when
        /// the queueing is refused.
        /// </summary>
        private TemplateUtil templateUtil = new TemplateUtil();
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Without credentials the form closes (and so disposes) itself before any control is
        /// built; the caller then skips Show.
        /// </summary>
        public SendQuickForm()
        {
            if (!AuthenticationUtil.hasCredentials(this))
            {
                Close();
                return;
            }

            InitializeComponent();
            // The compose-form overload drops the control's border, starts following the Excel
            // selection and takes the current selection as the To range.
            sendBasicControl1.initiateService(true);
        }

        #region Send

        /// <summary>
        /// Queues one message to every address of the To range. The form closes once the message
        /// is queued; on a refusal or a failure it stays open so the input can be corrected.
        /// </summary>
        private void processSendRequest()
        {
            try
            {
                // Runs before any value is read from the control. An exception from these reads,
                // such as the sender getter's, ends in the catch below and the form stays open.
                SendFormUtil.commitPendingEdits(sendBasicControl1);
                Msisdn _msisdn = sendBasicControl1.MsisdnSelected;

                // A null list ends the request without any message from this method, and the form
                // stays open.
                List<string> addressList = SendFormUtil.readAddressList(this, sendBasicControl1.AddressRange);
                if (addressList == null)
                {
                    return;
                }

                string _messageText = sendBasicControl1.MessageText;
                // Trim makes a text of spaces only count as empty.
                if (_messageText == null || _messageText.Trim().Length < 1)
                {
                    MessageBox.Show(this, "The message is empty, please type the text to send.", "Message Warning",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // deliverAt.Value is read only while the box is ticked; otherwise the delivery
                // time is null.
                DateTime? _deliverAt = sendBasicControl1.isDeliverAtChecked ? sendBasicControl1.deliverAt.Value : null;

                // Result blocks this UI thread until the queueing has finished.
                bool result = templateUtil.queueSingleMessage(_msisdn, addressList, _messageText, _deliverAt).Result;
                if (result)
                {
                    log.Info("Quick send queued a message to " + addressList.Count + " address(es)");
                    MessageBox.Show(this, "Message has been queued for delivery.", "Message Information",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // Close raises FormClosed, so the control stops following the selection before
                    // the form goes away.
                    Close();
                    return;
                }
                // On a false result the form stays open with the error shown, so Send can be
                // pressed again.
                SendFormUtil.showError(this, templateUtil);
            }
            catch (Exception ex)
            {
                // Any exception from the steps above is logged and shown, and the form stays open.
                log.Error("Quick send request failed", ex);
                MessageBox.Show(this, "Message could not be queued: " + ex.Message, "Message Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region Handlers

        private void btnSend_Click(object sender, EventArgs e)
        {
            processSendRequest();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Every way out (Send, Cancel, the title bar) ends here, so the control stops following
        /// the Excel selection.
        /// </summary>
        private void SendQuickForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // This runs on the failed-credentials path too, where InitializeComponent never ran.
            sendBasicControl1.onUnloaded();
        }

        #endregion

        #region Disposal and closure
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Layout as TemplateFormWPF1: a header panel at the top, the buttons at the bottom and
        /// SendBasicControl in an ElementHost filling the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnSend = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pbImage = new System.Windows.Forms.PictureBox();
            this.lHeader = new System.Windows.Forms.Label();
            this.lText = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.sendBasicControl1 = new DaltaLia.UI.Control.SendBasicControl();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSend
            // 
            this.btnSend.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSend.Location = new System.Drawing.Point(467, 20);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(100, 30);
            this.btnSend.TabIndex = 1;
            this.btnSend.Text = "Send";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(364, 20);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 30);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pbImage);
            this.panel1.Controls.Add(this.lHeader);
            this.panel1.Controls.Add(this.lText);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(580, 78);
            this.panel1.TabIndex = 3;
            // 
            // pbImage
            // 
            this.pbImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbImage.Image = global::DalleBex.Properties.Resources.opened_email_outlined_interface_symbol;
            this.pbImage.Location = new System.Drawing.Point(512, 4);
            this.pbImage.MaximumSize = new System.Drawing.Size(128, 128);
            this.pbImage.Name = "pbImage";
            this.pbImage.Padding = new System.Windows.Forms.Padding(0, 10, 10, 0);
            this.pbImage.Size = new System.Drawing.Size(60, 60);
            this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbImage.TabIndex = 7;
            this.pbImage.TabStop = false;
            // 
            // lHeader
            // 
            this.lHeader.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lHeader.Location = new System.Drawing.Point(26, 10);
            this.lHeader.Name = "lHeader";
            this.lHeader.Size = new System.Drawing.Size(342, 34);
            this.lHeader.TabIndex = 4;
            this.lHeader.Text = "Quick Send";
            this.lHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lText
            // 
            this.lText.Location = new System.Drawing.Point(38, 39);
            this.lText.Name = "lText";
            this.lText.Size = new System.Drawing.Size(460, 24);
            this.lText.TabIndex = 5;
            this.lText.Text = "Select the range of addresses and type the message to send";
            this.lText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.btnSend);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 375);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(580, 65);
            this.panel2.TabIndex = 6;
            // 
            // elementHost1
            // 
            this.elementHost1.BackColor = System.Drawing.SystemColors.Control;
            this.elementHost1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost1.Location = new System.Drawing.Point(0, 78);
            this.elementHost1.Margin = new System.Windows.Forms.Padding(0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.elementHost1.Size = new System.Drawing.Size(580, 297);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.sendBasicControl1;
            // 
            // SendQuickForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(580, 440);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SendQuickForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Quick Send";
            this.TopMost = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SendQuickForm_FormClosed);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lHeader;
        private System.Windows.Forms.Label lText;
        private System.Windows.Forms.PictureBox pbImage;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        /// <summary>
        /// Hosted in elementHost1; started by the constructor and stopped by the FormClosed
        /// handler.
        /// </summary>
        private DaltaLia.UI.Control.SendBasicControl sendBasicControl1;
    }
}
