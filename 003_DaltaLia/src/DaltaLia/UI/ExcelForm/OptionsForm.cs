/*
 * Builds a topmost Options dialog with a white header, a bottom bar holding OK, and a middle panel
 * that hosts the WPF OptionsControl through an ElementHost. OK is also the AcceptButton, so Enter
 * or a click runs onClose, which closes the form.
 */
using DalleBex;
using System;

namespace DaltaLia.UI.ExcelForm
{
    public class OptionsForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Panel pHeader;
        private System.Windows.Forms.PictureBox pbImage;
        private System.Windows.Forms.Label lHeader;
        private System.Windows.Forms.Label lText;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Button sendBtn;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private DaltaLia.UI.Control.OptionsControl optionsControl1;
        private System.ComponentModel.Container components = null;
        public OptionsForm()
        {
            InitializeComponent();
        }

        public P1AddinModule P1Addin
        {
            get
            {
                return P1AddinModule.CurrentInstance;
            }
        }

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

        /// <summary>
        /// The form adds panel2 before panel3 and pHeader, so the header and bottom bar dock first
        /// and panel2 fills the space between them.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsForm));
            pHeader = new System.Windows.Forms.Panel();
            pbImage = new System.Windows.Forms.PictureBox();
            lHeader = new System.Windows.Forms.Label();
            lText = new System.Windows.Forms.Label();
            panel3 = new System.Windows.Forms.Panel();
            sendBtn = new System.Windows.Forms.Button();
            panel2 = new System.Windows.Forms.Panel();
            elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            optionsControl1 = new DaltaLia.UI.Control.OptionsControl();
            pHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pbImage)).BeginInit();
            panel3.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // pHeader
            // 
            pHeader.BackColor = System.Drawing.Color.White;
            pHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            pHeader.Controls.Add(pbImage);
            pHeader.Controls.Add(lHeader);
            pHeader.Controls.Add(lText);
            pHeader.Dock = System.Windows.Forms.DockStyle.Top;
            pHeader.Location = new System.Drawing.Point(0, 0);
            pHeader.Name = "pHeader";
            pHeader.Size = new System.Drawing.Size(456, 64);
            pHeader.TabIndex = 10;
            // 
            // pbImage
            // 
            pbImage.Dock = System.Windows.Forms.DockStyle.Right;
            pbImage.Image = global::DalleBexX86.Properties.Resources.gear37;
            pbImage.Location = new System.Drawing.Point(390, 0);
            pbImage.MaximumSize = new System.Drawing.Size(64, 64);
            pbImage.Name = "pbImage";
            pbImage.Padding = new System.Windows.Forms.Padding(10);
            pbImage.Size = new System.Drawing.Size(64, 62);
            pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            pbImage.TabIndex = 6;
            pbImage.TabStop = false;
            // 
            // lHeader
            // 
            lHeader.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lHeader.Location = new System.Drawing.Point(10, 10);
            lHeader.Name = "lHeader";
            lHeader.Size = new System.Drawing.Size(190, 20);
            lHeader.TabIndex = 3;
            lHeader.Text = "Options";
            lHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lText
            // 
            lText.Location = new System.Drawing.Point(22, 30);
            lText.Name = "lText";
            lText.Size = new System.Drawing.Size(268, 20);
            lText.TabIndex = 4;
            lText.Text = "Configure Addin Properties";
            lText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel3
            // 
            panel3.Controls.Add(sendBtn);
            panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel3.Location = new System.Drawing.Point(0, 186);
            panel3.Name = "panel3";
            panel3.Padding = new System.Windows.Forms.Padding(0, 0, 10, 5);
            panel3.Size = new System.Drawing.Size(456, 40);
            panel3.TabIndex = 15;
            // 
            // sendBtn
            // 
            sendBtn.Dock = System.Windows.Forms.DockStyle.Right;
            sendBtn.Location = new System.Drawing.Point(371, 0);
            sendBtn.Margin = new System.Windows.Forms.Padding(0);
            sendBtn.Name = "sendBtn";
            sendBtn.Size = new System.Drawing.Size(75, 35);
            sendBtn.TabIndex = 0;
            sendBtn.Text = "OK";
            sendBtn.Click += new EventHandler(this.onClose);
            // 
            // panel2
            // 
            panel2.Controls.Add(elementHost1);
            panel2.Controls.Add(elementHost2);
            panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            panel2.Location = new System.Drawing.Point(0, 64);
            panel2.Name = "panel2";
            panel2.Padding = new System.Windows.Forms.Padding(10, 1, 10, 10);
            panel2.Size = new System.Drawing.Size(456, 122);
            panel2.TabIndex = 16;
            // 
            // elementHost1
            // 
            elementHost1.Dock = System.Windows.Forms.DockStyle.Fill;
            elementHost1.Location = new System.Drawing.Point(10, 1);
            elementHost1.Name = "elementHost1";
            elementHost1.Size = new System.Drawing.Size(436, 111);
            elementHost1.TabIndex = 2;
            elementHost1.Text = "elementHost1";
            elementHost1.Child = optionsControl1;
            // 
            // elementHost2
            // 
            elementHost2.Dock = System.Windows.Forms.DockStyle.Fill;
            elementHost2.Location = new System.Drawing.Point(10, 1);
            elementHost2.Name = "elementHost2";
            elementHost2.Size = new System.Drawing.Size(436, 111);
            elementHost2.TabIndex = 1;
            elementHost2.Text = "elementHost2";
            elementHost2.Child = null;
            // 
            // OptionsForm
            // 
            AcceptButton = sendBtn;
            AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            ClientSize = new System.Drawing.Size(456, 226);            
            Controls.Add(panel2);
            Controls.Add(panel3);
            Controls.Add(pHeader);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "OptionsForm";
            Text = "Options";
            TopMost = true;
            pHeader.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(pbImage)).EndInit();
            panel3.ResumeLayout(false);
            panel2.ResumeLayout(false);
            ResumeLayout(false);

        }

        private void onClose(object sender, EventArgs e)
        {
            this.Close();
        }
    }


}
