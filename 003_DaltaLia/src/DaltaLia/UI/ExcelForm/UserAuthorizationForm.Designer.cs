namespace DaltaLia.UI.ExcelForm
{
    public partial class UserAuthorizationForm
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

        private System.Windows.Forms.Panel controlPanel;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Button okButton;
        

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserAuthorizationForm));
            this.controlPanel = new System.Windows.Forms.Panel();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.authenticationControl = new DaltaLia.UI.Control.AuthenticationControl();
            this.controlPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // controlPanel
            // 
            this.controlPanel.Controls.Add(this.cancelBtn);
            this.controlPanel.Controls.Add(this.okButton);
            this.controlPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.controlPanel.Location = new System.Drawing.Point(0, 215);
            this.controlPanel.Name = "controlPanel";
            this.controlPanel.Padding = new System.Windows.Forms.Padding(10);
            this.controlPanel.Size = new System.Drawing.Size(488, 50);
            this.controlPanel.TabIndex = 1;
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Dock = System.Windows.Forms.DockStyle.Right;
            this.cancelBtn.Location = new System.Drawing.Point(328, 10);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 30);
            this.cancelBtn.TabIndex = 1;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.onCancelClicked);
            // 
            // okButton
            // 
            this.okButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.okButton.Location = new System.Drawing.Point(403, 10);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 30);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.onOKClicked);
            //
            //authenticationControl
            //
            this.authenticationControl.ErrorMessage = "";
            this.authenticationControl.Location = new System.Drawing.Point(-1, -1);
            this.authenticationControl.Name = "authenticationControl";
            this.authenticationControl.Password = "";
            this.authenticationControl.Size = new System.Drawing.Size(490, 209);
            this.authenticationControl.TabIndex = 2;
            this.authenticationControl.User = "";
            // 
            // UserAuthorizationForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(488, 265);
            this.Controls.Add(this.authenticationControl);
            this.Controls.Add(this.controlPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserAuthorizationForm";
            this.Text = "Authorisation";
            this.TopMost = true;
            this.controlPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
        private DaltaLia.UI.Control.AuthenticationControl authenticationControl;
    }
}
