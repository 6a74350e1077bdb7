namespace DalleBex
{
    partial class P1AddinModule
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private AddinExpress.MSO.ADXRibbonTab drarodorRibbonTab;
        private AddinExpress.MSO.ADXRibbonGroup drarodorRibbonGroup;
        private AddinExpress.MSO.ADXRibbonButton composeButton;
        private System.Windows.Forms.ImageList p1RibbonImageList;
        private AddinExpress.MSO.ADXRibbonButton templateButton;
        private AddinExpress.MSO.ADXRibbonButton historyButton;
        private AddinExpress.MSO.ADXRibbonButton optionsButton;
        private AddinExpress.MSO.ADXRibbonButton aboutButton;
        private AddinExpress.MSO.ADXKeyboardShortcut p1KeyboardShortcut;
        private AddinExpress.MSO.ADXExcelAppEvents p1AdxExcelAppEvents;
        private AddinExpress.MSO.ADXRibbonButton quickComposeButton;
        private AddinExpress.MSO.ADXRibbonSeparator adxRibbonSeparator1;
        private AddinExpress.MSO.ADXRibbonSeparator adxRibbonSeparator2;
        private AddinExpress.MSO.ADXRibbonButton loginBtn;
        private AddinExpress.MSO.ADXRibbonSeparator adxRibbonSeparator3;
        private AddinExpress.MSO.ADXRibbonSeparator adxRibbonSeparator5;
        private AddinExpress.MSO.ADXRibbonButton pendingButton;
        private AddinExpress.MSO.ADXRibbonSeparator adxRibbonSeparator6;
        private AddinExpress.MSO.ADXRibbonSeparator adxRibbonSeparator7;
        private AddinExpress.MSO.ADXRibbonButton adxRibbonButton1;
        private AddinExpress.MSO.ADXRibbonSeparator adxRibbonSeparator8;
        private AddinExpress.MSO.ADXRibbonButton adxRibbonButton2;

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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(P1AddinModule));
            this.drarodorRibbonTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.drarodorRibbonGroup = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.loginBtn = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.p1RibbonImageList = new System.Windows.Forms.ImageList(this.components);
            this.adxRibbonSeparator1 = new AddinExpress.MSO.ADXRibbonSeparator(this.components);
            this.quickComposeButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonSeparator2 = new AddinExpress.MSO.ADXRibbonSeparator(this.components);
            this.composeButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonSeparator3 = new AddinExpress.MSO.ADXRibbonSeparator(this.components);
            this.adxRibbonButton2 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonSeparator5 = new AddinExpress.MSO.ADXRibbonSeparator(this.components);
            this.pendingButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonSeparator6 = new AddinExpress.MSO.ADXRibbonSeparator(this.components);
            this.optionsButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonSeparator7 = new AddinExpress.MSO.ADXRibbonSeparator(this.components);
            this.aboutButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.historyButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonSeparator8 = new AddinExpress.MSO.ADXRibbonSeparator(this.components);
            this.templateButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonButton1 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.p1KeyboardShortcut = new AddinExpress.MSO.ADXKeyboardShortcut(this.components);
            this.p1AdxExcelAppEvents = new AddinExpress.MSO.ADXExcelAppEvents(this.components);
            // 
            // drarodorRibbonTab
            // 
            this.drarodorRibbonTab.Caption = "DraroDor Messaging";
            this.drarodorRibbonTab.Controls.Add(this.drarodorRibbonGroup);
            this.drarodorRibbonTab.Id = "adxRibbonTab_465595c606c541178ba90435725aef1c";
            this.drarodorRibbonTab.InsertAfterIdMso = "TabInsert";
            this.drarodorRibbonTab.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            // 
            // drarodorRibbonGroup
            // 
            this.drarodorRibbonGroup.AutoScale = true;
            this.drarodorRibbonGroup.Caption = "Message Service";
            this.drarodorRibbonGroup.CenterVertically = true;
            this.drarodorRibbonGroup.Controls.Add(this.loginBtn);
            this.drarodorRibbonGroup.Controls.Add(this.adxRibbonSeparator1);
            this.drarodorRibbonGroup.Controls.Add(this.quickComposeButton);
            this.drarodorRibbonGroup.Controls.Add(this.adxRibbonSeparator2);
            this.drarodorRibbonGroup.Controls.Add(this.composeButton);
            this.drarodorRibbonGroup.Controls.Add(this.adxRibbonSeparator3);
            this.drarodorRibbonGroup.Controls.Add(this.adxRibbonButton2);
            this.drarodorRibbonGroup.Controls.Add(this.adxRibbonSeparator5);
            this.drarodorRibbonGroup.Controls.Add(this.pendingButton);
            this.drarodorRibbonGroup.Controls.Add(this.adxRibbonSeparator6);
            this.drarodorRibbonGroup.Controls.Add(this.optionsButton);
            this.drarodorRibbonGroup.Controls.Add(this.adxRibbonSeparator7);
            this.drarodorRibbonGroup.Controls.Add(this.aboutButton);
            this.drarodorRibbonGroup.Controls.Add(this.historyButton);
            this.drarodorRibbonGroup.Controls.Add(this.adxRibbonSeparator8);
            this.drarodorRibbonGroup.Controls.Add(this.templateButton);
            this.drarodorRibbonGroup.Controls.Add(this.adxRibbonButton1);
            this.drarodorRibbonGroup.Id = "adxRibbonGroup_10db9c08d270497da284d20c73b539d0";
            this.drarodorRibbonGroup.ImageList = this.p1RibbonImageList;
            this.drarodorRibbonGroup.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.drarodorRibbonGroup.InsertAfterIdMso = "TabInsert";
            this.drarodorRibbonGroup.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            // 
            // loginBtn
            // 
            this.loginBtn.Caption = "Login";
            this.loginBtn.Id = "adxRibbonButton_df364ab00208412bb44c2e7785c23093";
            this.loginBtn.Image = 16;
            this.loginBtn.ImageList = this.p1RibbonImageList;
            this.loginBtn.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.loginBtn.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            this.loginBtn.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonXControlSizeLarge;
            this.loginBtn.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.onLoginClicked);
            // 
            // p1RibbonImageList
            // 
            this.p1RibbonImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("p1RibbonImageList.ImageStream")));
            this.p1RibbonImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.p1RibbonImageList.Images.SetKeyName(0, "email128.png");
            this.p1RibbonImageList.Images.SetKeyName(1, "write.png");
            this.p1RibbonImageList.Images.SetKeyName(2, "speech-bubble30.png");
            this.p1RibbonImageList.Images.SetKeyName(3, "settings.png");
            this.p1RibbonImageList.Images.SetKeyName(4, "questionl.png");
            this.p1RibbonImageList.Images.SetKeyName(5, "letter28b.png");
            this.p1RibbonImageList.Images.SetKeyName(6, "padlock-key.png");
            this.p1RibbonImageList.Images.SetKeyName(7, "progress-bar.png");
            this.p1RibbonImageList.Images.SetKeyName(8, "questionl.png");
            this.p1RibbonImageList.Images.SetKeyName(9, "gearl.png");
            this.p1RibbonImageList.Images.SetKeyName(10, "templatel.png");
            this.p1RibbonImageList.Images.SetKeyName(11, "mail.png");
            this.p1RibbonImageList.Images.SetKeyName(12, "postcardl.png");
            this.p1RibbonImageList.Images.SetKeyName(13, "input-keyl.png");
            this.p1RibbonImageList.Images.SetKeyName(14, "progress-bar.png");
            this.p1RibbonImageList.Images.SetKeyName(15, "stopwatchl.png");
            this.p1RibbonImageList.Images.SetKeyName(16, "unlocked.png");
            this.p1RibbonImageList.Images.SetKeyName(17, "mailll.png");
            this.p1RibbonImageList.Images.SetKeyName(18, "contractll.png");
            this.p1RibbonImageList.Images.SetKeyName(19, "maillll.png");
            this.p1RibbonImageList.Images.SetKeyName(20, "edit.png");
            this.p1RibbonImageList.Images.SetKeyName(21, "mail34.png");
            this.p1RibbonImageList.Images.SetKeyName(22, "letterlll.png");
            this.p1RibbonImageList.Images.SetKeyName(23, "emaillll.png");
            this.p1RibbonImageList.Images.SetKeyName(24, "mail11111.png");
            this.p1RibbonImageList.Images.SetKeyName(25, "email1111.png");
            this.p1RibbonImageList.Images.SetKeyName(26, "opened-email-outlined-interface-symbol.png");
            this.p1RibbonImageList.Images.SetKeyName(27, "mail-wizard.png");
            this.p1RibbonImageList.Images.SetKeyName(28, "mail-wizard-2.png");
            this.p1RibbonImageList.Images.SetKeyName(29, "mail-wizard-3.png");
            this.p1RibbonImageList.Images.SetKeyName(30, "mail-wizard-4.png");
            this.p1RibbonImageList.Images.SetKeyName(31, "mail-wizard-5.png");
            this.p1RibbonImageList.Images.SetKeyName(32, "mail-wizard-6.png");
            // 
            // adxRibbonSeparator1
            // 
            this.adxRibbonSeparator1.Id = "adxRibbonSeparator_935e00ee787a489baa5f0506ce84257e";
            this.adxRibbonSeparator1.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            // 
            // quickComposeButton
            // 
            this.quickComposeButton.Caption = "Quick Compose";
            this.quickComposeButton.Id = "adxQuickComposeButton";
            this.quickComposeButton.Image = 26;
            this.quickComposeButton.ImageList = this.p1RibbonImageList;
            this.quickComposeButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.quickComposeButton.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            this.quickComposeButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonXControlSizeLarge;
            this.quickComposeButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.onQuickComposeClicked);
            // 
            // adxRibbonSeparator2
            // 
            this.adxRibbonSeparator2.Id = "adxRibbonSeparator_a76c8796977a45be8a8e91c939396532";
            this.adxRibbonSeparator2.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            this.adxRibbonSeparator2.Visible = false;
            // 
            // composeButton
            // 
            this.composeButton.Caption = "Compose Wizard";
            this.composeButton.Id = "composeAdxBtn";
            this.composeButton.Image = 32;
            this.composeButton.ImageList = this.p1RibbonImageList;
            this.composeButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.composeButton.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            this.composeButton.ScreenTip = "Compose new message";
            this.composeButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonXControlSizeLarge;
            this.composeButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.onComposeClicked);
            // 
            // adxRibbonSeparator3
            // 
            this.adxRibbonSeparator3.Id = "adxRibbonSeparator_2ba3bc791c8b4434ac31dac66115d40e";
            this.adxRibbonSeparator3.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            // 
            // adxRibbonButton2
            // 
            this.adxRibbonButton2.Caption = "Template Editor";
            this.adxRibbonButton2.Id = "adxRibbonButton_c9314a3fc02f4384866c19796dba670e";
            this.adxRibbonButton2.Image = 10;
            this.adxRibbonButton2.ImageList = this.p1RibbonImageList;
            this.adxRibbonButton2.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton2.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            this.adxRibbonButton2.ScreenTip = "Create, delete and manage message templates";
            this.adxRibbonButton2.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonXControlSizeLarge;
            this.adxRibbonButton2.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.onTemplateEditorClicked);
            // 
            // adxRibbonSeparator5
            // 
            this.adxRibbonSeparator5.Id = "adxRibbonSeparator_7459998720a6438ea71cd832d6d4f73e";
            this.adxRibbonSeparator5.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            // 
            // pendingButton
            // 
            this.pendingButton.Caption = "Messages Pending";
            this.pendingButton.Description = "Messages awaiting delivery to DraroDor";
            this.pendingButton.Id = "pendingAdxButton";
            this.pendingButton.Image = 15;
            this.pendingButton.ImageList = this.p1RibbonImageList;
            this.pendingButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.pendingButton.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            this.pendingButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonXControlSizeLarge;
            this.pendingButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.onPendingClicked);
            // 
            // adxRibbonSeparator6
            // 
            this.adxRibbonSeparator6.Id = "adxRibbonSeparator_ad9bebd988114789bb025c15519cbd1c";
            this.adxRibbonSeparator6.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            // 
            // optionsButton
            // 
            this.optionsButton.Caption = "Options";
            this.optionsButton.Id = "optionsAdxButton";
            this.optionsButton.Image = 9;
            this.optionsButton.ImageList = this.p1RibbonImageList;
            this.optionsButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.optionsButton.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            this.optionsButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonXControlSizeLarge;
            this.optionsButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.onOptionsClicked);
            // 
            // adxRibbonSeparator7
            // 
            this.adxRibbonSeparator7.Id = "adxRibbonSeparator_3eb3671669d74938869b6d1df1c62ef1";
            this.adxRibbonSeparator7.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            // 
            // aboutButton
            // 
            this.aboutButton.Caption = "About";
            this.aboutButton.Id = "aboutAdxButton";
            this.aboutButton.Image = 8;
            this.aboutButton.ImageList = this.p1RibbonImageList;
            this.aboutButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.aboutButton.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            this.aboutButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonXControlSizeLarge;
            this.aboutButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.onAboutClicked);
            // 
            // historyButton
            // 
            this.historyButton.Caption = "Message History";
            this.historyButton.Id = "historyAdxButton";
            this.historyButton.Image = 2;
            this.historyButton.ImageList = this.p1RibbonImageList;
            this.historyButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.historyButton.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            this.historyButton.ScreenTip = "View service history and message reports";
            this.historyButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonXControlSizeLarge;
            this.historyButton.Visible = false;
            this.historyButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.onHistoryCliked);
            // 
            // adxRibbonSeparator8
            // 
            this.adxRibbonSeparator8.Id = "adxRibbonSeparator_304e104c109a48bbb8edea840cda6fbf";
            this.adxRibbonSeparator8.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            // 
            // templateButton
            // 
            this.templateButton.Caption = "Template Service";
            this.templateButton.Id = "templateAdxButton";
            this.templateButton.Image = 20;
            this.templateButton.ImageList = this.p1RibbonImageList;
            this.templateButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.templateButton.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            this.templateButton.ScreenTip = "Create, delete and manage message templates";
            this.templateButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonXControlSizeLarge;
            this.templateButton.Visible = false;
            this.templateButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.onTemplateManagerClicked);
            // 
            // adxRibbonButton1
            // 
            this.adxRibbonButton1.Caption = "Template Sender";
            this.adxRibbonButton1.Id = "adxRibbonButton_e209b282025a4fa9936dd278c24e1a01";
            this.adxRibbonButton1.Image = 20;
            this.adxRibbonButton1.ImageList = this.p1RibbonImageList;
            this.adxRibbonButton1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton1.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            this.adxRibbonButton1.ScreenTip = "Send message from a template";
            this.adxRibbonButton1.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonXControlSizeLarge;
            this.adxRibbonButton1.Visible = false;
            this.adxRibbonButton1.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.onTemplateSenderClicked);
            // 
            // p1KeyboardShortcut
            // 
            this.p1KeyboardShortcut.ShortcutText = "Ctrl+M";
            this.p1KeyboardShortcut.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaExcel;
            this.p1KeyboardShortcut.Action += new AddinExpress.MSO.ADXAction_EventHandler(this.showMessageBox);
            // 
            // p1AdxExcelAppEvents
            // 
            this.p1AdxExcelAppEvents.SheetSelectionChange += new AddinExpress.MSO.ADXExcelSheet_EventHandler(this.OnSelectionChanged);
            this.p1AdxExcelAppEvents.WorkbookBeforeClose += new AddinExpress.MSO.ADXHostBeforeAction_EventHandler(this.onBeginWorkbookShutdown);
            // 
            // P1AddinModule
            // 
            this.AddinName = "DaltaLia";
            this.Description = "Adds messaging capabilities to Excel using the DraroDor Brightwell Gateway";
            this.HandleShortcuts = true;
            this.PageTitle = "Drarodor Messaging Service";
            this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaExcel;
            this.AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler(this.onAddinInitialize);
            this.AddinStartupComplete += new AddinExpress.MSO.ADXEvents_EventHandler(this.onAddinStarted);

        }
        #endregion
    }
}
