using System;
using System.Reflection;
using System.Windows.Forms;
using Drarodor.Rest.Entity;
using log4net;

namespace DaltaLia.UI.Control
{
    /// <summary>
    /// WinForms face of TemplateSelectControlWPF, for TemplateForm (Template Service). The WPF
    /// control does the work inside an ElementHost; this control passes on the members TemplateForm
    /// calls. The WPF control finds TemplateForm.TemplateItemDictonary through ParentWindow, so the
    /// ranges picked here reach the form.
    /// </summary>
    public class TemplateSelectControl : UserControl
    {
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private TemplateSelectControlWPF templateSelectControlWPF1;

        public TemplateSelectControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The form whose TemplateItemDictonary receives the "TO" and field ranges. The designer
        /// sets it to null; the form assigns itself before initiateService.
        /// </summary>
        public Form ParentWindow
        {
            get
            {
                return templateSelectControlWPF1.ParentWindow;
            }
            set
            {
                templateSelectControlWPF1.ParentWindow = value;
            }
        }

        /// <summary>
        /// Loads the templates and listens to the Excel selection. The form mode of the WPF control
        /// (initiateService(false)) keeps its border; it also clears the parent's dictionary.
        /// </summary>
        public void initiateService()
        {
            templateSelectControlWPF1.initiateService(false);
        }

        /// <summary>
        /// The chosen template, or null while "No Template" (index 0) or nothing is chosen. The WPF
        /// getter would throw for index 0; TemplateForm has no free-text path, and with null its
        /// Edit mode starts from a blank template.
        /// </summary>
        public Template SelectedTemplate
        {
            get
            {
                if (templateSelectControlWPF1.GetSelectedIndex() < 1)
                {
                    return null;
                }
                return templateSelectControlWPF1.SelectedTemplate;
            }
        }

        /// <summary>
        /// The sender chosen in the From box; throws while none is chosen, as the WPF control does.
        /// </summary>
        public Msisdn MsisdnSelected
        {
            get
            {
                return templateSelectControlWPF1.MsisdnSelected;
            }
        }

        /// <summary>
        /// The delivery time, or null when "Deliver at" is not ticked.
        /// </summary>
        public DateTime? DeliverAt
        {
            get
            {
                return templateSelectControlWPF1.DeliverAt;
            }
        }

        /// <summary>
        /// Copies the To box into the parent's dictionary under "TO" and each field's range under
        /// "0", "1", ...
        /// </summary>
        public void validateRangeEntered()
        {
            templateSelectControlWPF1.validateRangeEntered();
        }

        public void clearScreen()
        {
            templateSelectControlWPF1.clearScreen();
        }

        /// <summary>
        /// The WPF control listens to the Excel selection until onUnloaded; TemplateForm never calls
        /// it, so the listener is removed here when the form disposes this control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (templateSelectControlWPF1 != null)
                    {
                        templateSelectControlWPF1.onUnloaded();
                    }
                }
                catch (Exception ex)
                {
                    log.Error("TemplateSelectControl Dispose", ex);
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.templateSelectControlWPF1 = new DaltaLia.UI.Control.TemplateSelectControlWPF();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.BackColor = System.Drawing.SystemColors.Control;
            this.elementHost1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost1.Location = new System.Drawing.Point(0, 0);
            this.elementHost1.Margin = new System.Windows.Forms.Padding(0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(780, 365);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.templateSelectControlWPF1;
            // 
            // TemplateSelectControl
            // 
            this.Controls.Add(this.elementHost1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TemplateSelectControl";
            this.Size = new System.Drawing.Size(780, 365);
            this.ResumeLayout(false);
        }
    }
}
