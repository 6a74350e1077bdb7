namespace DalleBex
{
    [System.Runtime.InteropServices.ProgId("DalleBex.AddinModule")]
    [System.Runtime.InteropServices.Guid("BAEB8099-C49C-43C2-BB42-F8BF18665357")]
    public partial class P1AddinModule : AddinExpress.MSO.ADXAddinModule
    {
        private System.ComponentModel.IContainer components;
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
        private AddinExpress.MSO.ADXRibbonSeparator adxRibbonSeparator4;
        private AddinExpress.MSO.ADXRibbonSeparator adxRibbonSeparator5;
        private AddinExpress.MSO.ADXRibbonButton pendingButton;
        private AddinExpress.MSO.ADXRibbonSeparator adxRibbonSeparator6;


        #region COM Registration Functions

        [System.Runtime.InteropServices.ComRegisterFunction()]
        public static void AddinRegister(System.Type t)
        {
            AddinExpress.MSO.ADXAddinModule.ADXRegister(t);
        }

        [System.Runtime.InteropServices.ComUnregisterFunction()]
        public static void AddinUnregister(System.Type t)
        {
            AddinExpress.MSO.ADXAddinModule.ADXUnregister(t);
        }

        #endregion

      

        public P1AddinModule()
        {

            // !!! IMPORTANT !!! DO NOT remove the following line if you wish to use the Windows Forms designer
            System.Windows.Forms.Application.EnableVisualStyles();

            InitializeComponent();


        }

        public override System.ComponentModel.IContainer GetContainer()
        {
            if (components == null)
                components = new System.ComponentModel.Container();
            return components;
        }

        public override void UninstallControls()
        {
           
            base.UninstallControls();
        }
    }
}
