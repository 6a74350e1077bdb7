namespace DaltaLia.UI.ExcelForm
{
    partial class TemplateForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            Drarodor.Rest.Entity.Template template1 = new Drarodor.Rest.Entity.Template();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TemplateForm));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.applyTemplateBtn = new System.Windows.Forms.ToolStripButton();
            this.editTemplateBtn = new System.Windows.Forms.ToolStripButton();
            this.templateNewBtn = new System.Windows.Forms.ToolStripButton();
            this.previewStripBtn = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.sendBtn = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.addFieldBtn = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.clearBtn = new System.Windows.Forms.ToolStripButton();
            this.deleteBtn = new System.Windows.Forms.ToolStripButton();
            this.saveBtn = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.templateDesignControl1 = new DaltaLia.UI.Control.TemplateDesignControl();
            this.templatePreviewControl1 = new DaltaLia.UI.Control.TemplatePreviewControl();
            this.templateSelectControl1 = new DaltaLia.UI.Control.TemplateSelectControl();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(28, 28);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.applyTemplateBtn,
            this.editTemplateBtn,
            this.templateNewBtn,
            this.previewStripBtn,
            this.toolStripSeparator2,
            this.sendBtn,
            this.toolStripSeparator4,
            this.addFieldBtn,
            this.toolStripSeparator1,
            this.clearBtn,
            this.deleteBtn,
            this.saveBtn,
            this.toolStripSeparator3});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(18, 0, 2, 0);
            this.toolStrip1.Size = new System.Drawing.Size(971, 37);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // applyTemplateBtn
            // 
            this.applyTemplateBtn.Image = DalleBex.Properties.Resources.file118;
            this.applyTemplateBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.applyTemplateBtn.Name = "applyTemplateBtn";
            this.applyTemplateBtn.Size = new System.Drawing.Size(220, 34);
            this.applyTemplateBtn.Text = "Compose Message";
            this.applyTemplateBtn.ToolTipText = "Use the template to construct and send a message";
            this.applyTemplateBtn.Click += new System.EventHandler(this.applyTemplate);
            this.applyTemplateBtn.MouseEnter += new System.EventHandler(this.onMouseEntered);
            // 
            // editTemplateBtn
            // 
            this.editTemplateBtn.Image = DalleBex.Properties.Resources.pen87;
            this.editTemplateBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editTemplateBtn.Name = "editTemplateBtn";
            this.editTemplateBtn.Size = new System.Drawing.Size(148, 34);
            this.editTemplateBtn.Text = "Create/Edit";
            this.editTemplateBtn.ToolTipText = "Edit template";
            this.editTemplateBtn.Click += new System.EventHandler(this.editTemplate);
            this.editTemplateBtn.MouseEnter += new System.EventHandler(this.onMouseEntered);
            // 
            // templateNewBtn
            // 
            this.templateNewBtn.Image = DalleBex.Properties.Resources._new;
            this.templateNewBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.templateNewBtn.Name = "templateNewBtn";
            this.templateNewBtn.Size = new System.Drawing.Size(87, 34);
            this.templateNewBtn.Text = "New";
            this.templateNewBtn.ToolTipText = "Create new template";
            this.templateNewBtn.Visible = false;
            this.templateNewBtn.Click += new System.EventHandler(this.onCreateTemplate);
            this.templateNewBtn.MouseEnter += new System.EventHandler(this.onMouseEntered);
            // 
            // previewStripBtn
            // 
            this.previewStripBtn.Image = DalleBex.Properties.Resources.visibility1;
            this.previewStripBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.previewStripBtn.Name = "previewStripBtn";
            this.previewStripBtn.Size = new System.Drawing.Size(116, 34);
            this.previewStripBtn.Text = "Preview";
            this.previewStripBtn.ToolTipText = "Preview Messages";
            this.previewStripBtn.Click += new System.EventHandler(this.previewTemplate);
            this.previewStripBtn.MouseEnter += new System.EventHandler(this.onMouseEntered);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 37);
            // 
            // sendBtn
            // 
            this.sendBtn.Image = DalleBex.Properties.Resources.email128;
            this.sendBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.sendBtn.Name = "sendBtn";
            this.sendBtn.Size = new System.Drawing.Size(91, 34);
            this.sendBtn.Text = "Send";
            this.sendBtn.Click += new System.EventHandler(this.onSend);
            this.sendBtn.MouseEnter += new System.EventHandler(this.onMouseEntered);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 37);
            // 
            // addFieldBtn
            // 
            this.addFieldBtn.Image = DalleBex.Properties.Resources.add20;
            this.addFieldBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addFieldBtn.Name = "addFieldBtn";
            this.addFieldBtn.Size = new System.Drawing.Size(132, 34);
            this.addFieldBtn.Text = "Add Field";
            this.addFieldBtn.Visible = false;
            this.addFieldBtn.Click += new System.EventHandler(this.onAddField);
            this.addFieldBtn.MouseEnter += new System.EventHandler(this.onMouseEntered);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 37);
            this.toolStripSeparator1.Visible = false;
            // 
            // clearBtn
            // 
            this.clearBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.clearBtn.Image = DalleBex.Properties.Resources.refresh57;
            this.clearBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.clearBtn.Name = "clearBtn";
            this.clearBtn.Size = new System.Drawing.Size(32, 34);
            this.clearBtn.Text = "clear";
            this.clearBtn.Click += new System.EventHandler(this.onClear);
            this.clearBtn.MouseEnter += new System.EventHandler(this.onMouseEntered);
            // 
            // deleteBtn
            // 
            this.deleteBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.deleteBtn.Image = DalleBex.Properties.Resources.garbage17;
            this.deleteBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteBtn.Name = "deleteBtn";
            this.deleteBtn.Size = new System.Drawing.Size(32, 34);
            this.deleteBtn.Text = "delete";
            this.deleteBtn.Visible = false;
            this.deleteBtn.Click += new System.EventHandler(this.onDelete);
            this.deleteBtn.MouseEnter += new System.EventHandler(this.onMouseEntered);
            // 
            // saveBtn
            // 
            this.saveBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveBtn.Image = DalleBex.Properties.Resources.save29;
            this.saveBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveBtn.Name = "saveBtn";
            this.saveBtn.Size = new System.Drawing.Size(32, 34);
            this.saveBtn.Text = "save";
            this.saveBtn.Visible = false;
            this.saveBtn.Click += new System.EventHandler(this.onSave);
            this.saveBtn.MouseEnter += new System.EventHandler(this.onMouseEntered);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 37);
            // 
            // templateDesignControl1
            // 
            this.templateDesignControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.templateDesignControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.templateDesignControl1.BackColor = System.Drawing.Color.Transparent;
            this.templateDesignControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.templateDesignControl1.Location = new System.Drawing.Point(0, 37);
            this.templateDesignControl1.Margin = new System.Windows.Forms.Padding(6, 18, 6, 6);
            this.templateDesignControl1.Name = "templateDesignControl1";
            this.templateDesignControl1.Padding = new System.Windows.Forms.Padding(7);
            this.templateDesignControl1.ParentWindow = null;
            this.templateDesignControl1.Size = new System.Drawing.Size(971, 595);
            this.templateDesignControl1.TabIndex = 5;
            template1.description = null;
            template1.id = 0;
            template1.text = "";
            this.templateDesignControl1.Template = template1;
            // 
            // templatePreviewControl1
            // 
            this.templatePreviewControl1.BackColor = System.Drawing.Color.Transparent;
            this.templatePreviewControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.templatePreviewControl1.Location = new System.Drawing.Point(0, 37);
            this.templatePreviewControl1.Margin = new System.Windows.Forms.Padding(6);
            this.templatePreviewControl1.MessageList = null;
            this.templatePreviewControl1.Name = "templatePreviewControl1";
            this.templatePreviewControl1.ParentWindow = null;
            this.templatePreviewControl1.Size = new System.Drawing.Size(971, 595);
            this.templatePreviewControl1.TabIndex = 2;
            this.templatePreviewControl1.ToList = null;
            this.templatePreviewControl1.Visible = false;
            // 
            // templateSelectControl1
            // 
            this.templateSelectControl1.AutoSize = true;
            this.templateSelectControl1.BackColor = System.Drawing.SystemColors.Control;
            this.templateSelectControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.templateSelectControl1.Location = new System.Drawing.Point(0, 37);
            this.templateSelectControl1.Margin = new System.Windows.Forms.Padding(0);
            this.templateSelectControl1.Name = "templateSelectControl1";
            this.templateSelectControl1.Padding = new System.Windows.Forms.Padding(7);
            this.templateSelectControl1.ParentWindow = null;
            this.templateSelectControl1.Size = new System.Drawing.Size(971, 595);
            this.templateSelectControl1.TabIndex = 4;
            // 
            // TemplateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(971, 632);
            this.Controls.Add(this.templateDesignControl1);
            this.Controls.Add(this.templatePreviewControl1);
            this.Controls.Add(this.templateSelectControl1);
            this.Controls.Add(this.toolStrip1);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(6);
            this.Name = "TemplateForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Template Service";
            this.TopMost = true;
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton addFieldBtn;
        private System.Windows.Forms.ToolStripButton saveBtn;
        private System.Windows.Forms.ToolStripButton clearBtn;
        private System.Windows.Forms.ToolStripButton deleteBtn;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton sendBtn;
        private DaltaLia.UI.Control.TemplateSelectControl templateSelectControl1;
        private DaltaLia.UI.Control.TemplatePreviewControl templatePreviewControl1;
        private System.Windows.Forms.ToolStripButton templateNewBtn;
        private DaltaLia.UI.Control.TemplateDesignControl templateDesignControl1;
        private System.Windows.Forms.ToolStripButton previewStripBtn;
        private System.Windows.Forms.ToolStripButton editTemplateBtn;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton applyTemplateBtn;
    }
}
