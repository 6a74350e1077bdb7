// Stand-in for Add-in Express (the host program's add-in framework: AddinExpress.MSO, AddinExpress.XL),
// which can't be had here, and whose real work (COM registration, loading the module into Excel,
// building the Office ribbon, hooking Excel's events) needs Windows and Excel. This keeps only the
// types and members the add-in module calls, and gives the host (a test or the example program) the
// part Excel would play: it creates the module, sets HostApplication, and raises the events through
// the Raise... methods (RaiseAddinInitialize, RaiseAddinStartupComplete, ADXRibbonButton.RaiseClick,
// ADXKeyboardShortcut.RaiseAction, ADXExcelAppEvents.RaiseSheetSelectionChange,
// ADXExcelAppEvents.RaiseWorkbookBeforeClose). Ribbon controls, shortcuts and application-event
// components add themselves to the container they are created with, so the host finds them all in
// module.GetContainer().Components.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);

    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);

    public delegate void ADXAction_EventHandler(object sender);

    public delegate void ADXExcelSheet_EventHandler(object sender, object sheet, object range);

    public delegate void ADXHostBeforeAction_EventHandler(object sender, ADXHostBeforeActionEventArgs e);

    /// <summary>
    /// Which ribbons a control appears on.
    /// </summary>
    public enum ADXRibbons
    {
        msrExcelWorkbook = 1
    }

    public enum ADXRibbonXControlSize
    {
        RibbonXControlSizeLarge = 1
    }

    public enum ADXOfficeHostApp
    {
        ohaExcel = 1
    }

    /// <summary>
    /// The ribbon control passed to a click handler.
    /// </summary>
    public interface IRibbonControl
    {
        string Id { get; }
    }

    /// <summary>
    /// Cancel set by a handler stops the host action (closing the workbook).
    /// </summary>
    public class ADXHostBeforeActionEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Base of the add-in module. Creating a module makes it CurrentInstance.
    /// </summary>
    public class ADXAddinModule : Component
    {
        private static ADXAddinModule currentInstance;
        private Container container;

        public ADXAddinModule()
        {
            currentInstance = this;
        }

        /// <summary>
        /// The module the host created last.
        /// </summary>
        public static ADXAddinModule CurrentInstance
        {
            get { return currentInstance; }
        }

        /// <summary>
        /// The host application object (here a Microsoft.Office.Interop.Excel.ExcelApplication), set
        /// by the host.
        /// </summary>
        public object HostApplication { get; set; }

        public string AddinName { get; set; }

        public string Description { get; set; }

        public string PageTitle { get; set; }

        public bool HandleShortcuts { get; set; }

        public ADXOfficeHostApp SupportedApps { get; set; }

        public event ADXEvents_EventHandler AddinInitialize;

        public event ADXEvents_EventHandler AddinStartupComplete;

        /// <summary>
        /// The container holding the module's components. A module that keeps its own container
        /// overrides this.
        /// </summary>
        public virtual IContainer GetContainer()
        {
            if (container == null)
            {
                container = new Container();
            }
            return container;
        }

        /// <summary>
        /// Removes the module's controls from the host; the in-memory host keeps nothing to remove.
        /// </summary>
        public virtual void UninstallControls()
        {
        }

        /// <summary>
        /// COM registration of the add-in; there is no registry to write to here, so it does nothing.
        /// </summary>
        public static void ADXRegister(Type t)
        {
        }

        /// <summary>
        /// COM unregistration; does nothing here (see ADXRegister).
        /// </summary>
        public static void ADXUnregister(Type t)
        {
        }

        /// <summary>
        /// Host: raises AddinInitialize.
        /// </summary>
        public void RaiseAddinInitialize()
        {
            ADXEvents_EventHandler handler = AddinInitialize;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Host: raises AddinStartupComplete.
        /// </summary>
        public void RaiseAddinStartupComplete()
        {
            ADXEvents_EventHandler handler = AddinStartupComplete;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (container != null)
                {
                    container.Dispose();
                    container = null;
                }
                if (currentInstance == this)
                {
                    currentInstance = null;
                }
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Base of the ribbon controls: a component that adds itself to the container it is given.
    /// </summary>
    public abstract class ADXRibbonControl : Component, IRibbonControl
    {
        protected ADXRibbonControl(IContainer container)
        {
            Visible = true;
            if (container != null)
            {
                container.Add(this);
            }
        }

        public string Id { get; set; }

        public bool Visible { get; set; }

        public ADXRibbons Ribbons { get; set; }
    }

    /// <summary>
    /// The child controls of a tab or a group, in order.
    /// </summary>
    public class ADXRibbonControlCollection : Collection<ADXRibbonControl>
    {
    }

    public class ADXRibbonTab : ADXRibbonControl
    {
        private readonly ADXRibbonControlCollection controls = new ADXRibbonControlCollection();

        public ADXRibbonTab(IContainer container)
            : base(container)
        {
        }

        public string Caption { get; set; }

        public string InsertAfterIdMso { get; set; }

        public ADXRibbonControlCollection Controls
        {
            get { return controls; }
        }
    }

    public class ADXRibbonGroup : ADXRibbonControl
    {
        private readonly ADXRibbonControlCollection controls = new ADXRibbonControlCollection();

        public ADXRibbonGroup(IContainer container)
            : base(container)
        {
        }

        public string Caption { get; set; }

        public bool AutoScale { get; set; }

        public bool CenterVertically { get; set; }

        public ImageList ImageList { get; set; }

        public Color ImageTransparentColor { get; set; }

        public string InsertAfterIdMso { get; set; }

        public ADXRibbonControlCollection Controls
        {
            get { return controls; }
        }
    }

    public class ADXRibbonButton : ADXRibbonControl
    {
        public ADXRibbonButton(IContainer container)
            : base(container)
        {
            Image = -1;
        }

        public event ADXRibbonOnAction_EventHandler OnClick;

        public string Caption { get; set; }

        public string Description { get; set; }

        public string ScreenTip { get; set; }

        /// <summary>
        /// Index into ImageList, -1 for none.
        /// </summary>
        public int Image { get; set; }

        public ImageList ImageList { get; set; }

        public Color ImageTransparentColor { get; set; }

        public ADXRibbonXControlSize Size { get; set; }

        /// <summary>
        /// Host: the user clicked the button (pressed, the toggle state, is false for a plain button).
        /// </summary>
        public void RaiseClick()
        {
            ADXRibbonOnAction_EventHandler handler = OnClick;
            if (handler != null)
            {
                handler(this, this, false);
            }
        }
    }

    public class ADXRibbonSeparator : ADXRibbonControl
    {
        public ADXRibbonSeparator(IContainer container)
            : base(container)
        {
        }
    }

    public class ADXKeyboardShortcut : Component
    {
        public ADXKeyboardShortcut(IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        public event ADXAction_EventHandler Action;

        /// <summary>
        /// E.g. "Ctrl+M".
        /// </summary>
        public string ShortcutText { get; set; }

        public ADXOfficeHostApp SupportedApps { get; set; }

        /// <summary>
        /// Host: the user pressed the shortcut.
        /// </summary>
        public void RaiseAction()
        {
            ADXAction_EventHandler handler = Action;
            if (handler != null)
            {
                handler(this);
            }
        }
    }

    /// <summary>
    /// Excel application events delivered to the module.
    /// </summary>
    public class ADXExcelAppEvents : Component
    {
        public ADXExcelAppEvents(IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        public event ADXExcelSheet_EventHandler SheetSelectionChange;

        public event ADXHostBeforeAction_EventHandler WorkbookBeforeClose;

        /// <summary>
        /// Host: the selection on sheet (a Worksheet) changed to range (a Range).
        /// </summary>
        public void RaiseSheetSelectionChange(object sheet, object range)
        {
            ADXExcelSheet_EventHandler handler = SheetSelectionChange;
            if (handler != null)
            {
                handler(this, sheet, range);
            }
        }

        /// <summary>
        /// Host: the workbook is about to close; e.Cancel tells whether a handler stopped it.
        /// </summary>
        public void RaiseWorkbookBeforeClose(ADXHostBeforeActionEventArgs e)
        {
            ADXHostBeforeAction_EventHandler handler = WorkbookBeforeClose;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}

namespace AddinExpress.XL
{
    using AddinExpress.MSO;
    using Microsoft.Office.Interop.Excel;

    /// <summary>
    /// Host glue between the in-memory Excel and a module: what Excel and Add-in Express do when
    /// they load an add-in into a workbook window.
    /// </summary>
    public static class ExcelHostConnection
    {
        /// <summary>
        /// Sets module.HostApplication to the application, then forwards every selection change of
        /// the application (including those the add-in makes itself with Range.Select) to the
        /// SheetSelectionChange of each ADXExcelAppEvents in module.GetContainer().
        /// </summary>
        public static void Connect(ADXAddinModule module, ExcelApplication application)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }
            module.HostApplication = application;
            List<ADXExcelAppEvents> appEvents = FindAll<ADXExcelAppEvents>(module);
            application.SheetSelectionChange += delegate(Worksheet sheet, Range range)
            {
                foreach (ADXExcelAppEvents events in appEvents)
                {
                    events.RaiseSheetSelectionChange(sheet, range);
                }
            };
        }

        /// <summary>
        /// The module's components of one kind (ribbon buttons, shortcuts, application events), in the
        /// order they were created.
        /// </summary>
        public static List<T> FindAll<T>(ADXAddinModule module) where T : class
        {
            List<T> found = new List<T>();
            IContainer container = module.GetContainer();
            if (container == null)
            {
                return found;
            }
            foreach (IComponent component in container.Components)
            {
                T item = component as T;
                if (item != null)
                {
                    found.Add(item);
                }
            }
            return found;
        }
    }
}
