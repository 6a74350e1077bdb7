using ExcelAddin.Rest.Entity;
using log4net;
using Microsoft.Practices.Prism.PubSubEvents;
using DalleBex;
using DaltaLia.Database.Utils;
using DaltaLia.Helper;
using DaltaLia.Rest;
using DaltaLia.UI.ExcelForm;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace DaltaLia.UI.Control
{
  /// <summary>
  /// Interaction logic for SendMultiSelectionControl.xaml
  /// </summary>
  public partial class SendMultiSelectionControl : UserControl, INotifyPropertyChanged
  {
  
    #region INofity property changed event handling
    /// <summary>
    /// Raised for AddressRange, MessageRange and DeliverAtRange so the bound text boxes show each
    /// new range string.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    #endregion
    private String addrRangeStr = null;
    private String messageRangeStr = null;
    private String deliverAtRangeStr = null;
    private P1ExcelHelper p1ExcelHelper = new P1ExcelHelper();

    /// <summary>
    /// Chooses which range the next worksheet selection fills: 0 for recipients, 1 for messages,
    /// anything else for delivery times. Focus sets it, and the range setters move it on.
    /// </summary>
    public int pointer = 0;
    public SendMultiSelectionControl()
    {
      InitializeComponent();
    }
    public void initiateService() {
      loadListener();
    }

    /// <summary>
    /// Fetches the sender numbers on first read only, so binding the combo box loads the list
    /// without a separate call.
    /// </summary>
    public System.Collections.ObjectModel.ObservableCollection<Msisdn> MsisdnList
    {
      get
      {
        if (!P1QueryHelper.CurrentInstance.HasMsisdns)
        {
          P1QueryHelper.CurrentInstance.FetchMsisdns();
        }

        return P1QueryHelper.CurrentInstance.MsisdnCollection;
      }
    }
    public int MsisdnSelectedIndex 
    {
      get 
      {
        return this.fromCB.SelectedIndex;
      }
    }

    /// <summary>
    /// Throws when nothing is picked in the combo box, because SelectedIndex is then -1.
    /// </summary>
    public Msisdn MsisdnSelected
    {
      get
      {
          return this.MsisdnList[MsisdnSelectedIndex];
      }
    }
    /// <summary>
    /// Property that retrieves or assigns the names of the range of excel cells containing the
    /// Phone Numbers to which a text message is to be sent.
    /// For example, the value can be in the form:-
    /// Sheet1!F1
    /// or
    /// Sheet1!B7:B99
    /// </summary>
    public String AddressRange 
    {
      get 
      { 
        return this.addrRangeStr; 
      }
      set
      {
        // Moves the pointer to the message range, so the next selection fills the field below.
        this.pointer = this.pointer + 1;

        this.addrRangeStr = value;
        this.RaisePropertyChanged("AddressRange");
      }
    }

    /// <summary>
    /// Property that retrieves or assigns the names of the range of excel cells containing the
    /// texts of the messages that are to be sent.
    /// For example, the value can be in the form:-
    /// Sheet1!F1
    /// or
    /// Sheet1!B7:B99
    /// </summary>
    public String MessageRange
    {
      get { return this.messageRangeStr; }
      set
      {
        this.messageRangeStr = value;
        this.RaisePropertyChanged("MessageRange");
        this.pointer = this.pointer + 1;
      }
    }

    /// <summary>
    /// Property that retrieves or assigns the names of the range of excel cells containing the
    /// times at which the messages are to be delivered.
    /// For example, the value can be in the form:-
    /// Sheet1!F1
    /// or
    /// Sheet1!B7:B99
    /// </summary>
    public String DeliverAtRange
    {
      get { return this.deliverAtRangeStr; }
      set
      {
        this.deliverAtRangeStr = value;
        this.RaisePropertyChanged("DeliverAtRange");
        // Puts the pointer back to recipients after the delivery range, so the next selection
        // starts the cycle again.
        pointer = 0;
      }
    }
    public P1AddinModule P1Addin
    {
      get
      {
        return P1AddinModule.CurrentInstance;
      }
    }
    public P1ExcelHelper ExcelHelper {
      get {
        if (this.P1Addin!=null)
          return P1Addin.ExcelHelper;
        return null;
      } 
      
    }
    

    private void OnCellSelection(Microsoft.Office.Interop.Excel.Range Target)
    {
      setRange(Target);
    }
    private void setRange(Microsoft.Office.Interop.Excel.Range Target) 
    {
      // Outside free-form mode, a new selection first clears the field the pointer targets, so it
      // is always refilled from scratch.
      if (isFreeformEnabled==false) 
      {
        /*
         * if we are not doing free form, we are instructing the user to select new ranges*/
        if (pointer==0) AddressRange = null;
        else if (pointer==1) MessageRange = null;
        else DeliverAtRange = null;
      }
      
      string rangeStr = Target.get_Address();
      rangeStr = rangeStr.Replace("$", "");
      int[] dimensioins = this.p1ExcelHelper.getDimenisionsArray(rangeStr);

      // A selection with more than one column is split into one range per column, one column per
      // field, starting at the pointer.
      if (this.isFreeformEnabled == false && dimensioins.Length > 0 && dimensioins[0] > 0)
      {
        // num is the column count, if the helper returns column and row spans that are one less
        // than the counts. For B2:D10, dimensioins[0] is 2, so num is 3.
        long num = 1 + dimensioins[0];
        if (num > 1)
        {
          int counter = pointer;
          // Clears the num fields the columns will fill, starting at the pointer and wrapping
          // after the delivery field. This passes the cleared value as the event name instead of
          // the property name.
          for (int y = 0; y < num; )
          {
            if (counter == 0) 
            {
              this.addrRangeStr = null;
              RaisePropertyChanged(AddressRange);
            }
            else if (counter == 1)
            {
              this.messageRangeStr = null;
              RaisePropertyChanged(MessageRange);
            }
            else
            {
              this.deliverAtRangeStr = null;
              RaisePropertyChanged(DeliverAtRange);
              
            }
            if (counter >= 2) counter = 0;
            counter++;
            y++;
          }
        }
        //ensure that the deliver at is in the far column.
        if (num == 3) {
          pointer = 0;
        }

        for (long x = 0; x < num; x++)
        {
          Microsoft.Office.Interop.Excel.Range range = this.p1ExcelHelper.GetRange(rangeStr);
          
          int rowCount = 1;
          // colNumber is the row count of the selection; with 1, each column range is a single
          // cell and has no ":" part.
          int colNumber = 1 + dimensioins[1];
          // Cell indexes are 1-based and relative to the selection, so column 1 + x is the x-th
          // selected column.
          Microsoft.Office.Interop.Excel.Range colNumberStartCell = (Microsoft.Office.Interop.Excel.Range)range.Cells[rowCount, 1 + x];

          // The first argument keeps the row absolute and the second makes the column relative,
          // and the "$" signs are removed after.
          string localRangeAddress1 = colNumberStartCell.get_AddressLocal((object)true, (object)false, Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1);

         
          string localRangeAddressStr1 = localRangeAddress1.Replace("$", "");

          String localRangeAddressStr2 = null;
          if (colNumber > 1)
          {

            Microsoft.Office.Interop.Excel.Range colNumberEndCell = (Microsoft.Office.Interop.Excel.Range)range.Cells[colNumber, 1 + x];

            String localRangeAddress2 = colNumberEndCell.get_AddressLocal((object)true, (object)false, Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1);


            localRangeAddressStr2 = localRangeAddress2.Replace("$", "");
          }
          String address = localRangeAddressStr1;
          if (localRangeAddressStr2 != null)
            address += ":" + localRangeAddressStr2;

          if (pointer == 0)
            AddressRange = address;
          else if (pointer == 1)
            MessageRange = address;
          else
          {
            // Stops after the delivery field, so extra columns to the right of it are ignored.
            DeliverAtRange = address;
            break;
          }
        }
      }
      else {
        // A single column, or free-form mode, sends the whole address string to the field the
        // pointer targets.
        if (pointer == 0)
          AddressRange = rangeStr;
        else if (pointer == 1)
          MessageRange = rangeStr;
        else
          DeliverAtRange = rangeStr;

      }
      
      return;
    }
    /// <summary>
    /// Automatically converts the given "number" to an Excel Column Name. For example, the results could be:
    /// <ul>
    /// <li>1 => A</li>
    /// <li>2 => B</li>
    /// <li>26 => Z</li>
    /// <li>27 => AA</li>
    /// <li>52 => AZ</li>
    /// <li>255 => IU</li>
    /// </ul>
    /// </summary>
    /// <param name="columnNumber">the number, which will be converted</param>
    /// <returns>the converted Excel Column Header</returns>
    private string GetExcelColumnName(int columnNumber)
    {
      int dividend = columnNumber;
      string columnName = String.Empty;
      int modulo;

      while (dividend > 0)
      {
        modulo = (dividend - 1) % 26;
        columnName = Convert.ToChar(65 + modulo).ToString() + columnName;
        dividend = (int)((dividend - modulo) / 26);
      }
      return columnName;
    }

    /// <summary>
    /// Removes the handler before adding it, so calling initiateService again does not register
    /// OnCellSelection twice.
    /// </summary>
    private void loadListener() 
    {
      if (this.ExcelHelper!=null) {
        this.ExcelHelper.removeSelectionChangeListener(new P1ExcelHelper.SelectionHandler(this.OnCellSelection));
        this.ExcelHelper.addSelectionChangeListener(new P1ExcelHelper.SelectionHandler(this.OnCellSelection));
      }
    }
    /// <summary>
    /// Errors while detaching are only written to debug output, so closing the control never
    /// throws.
    /// </summary>
    public void onUnloaded() 
    {
      try {
        this.ExcelHelper.removeSelectionChangeListener(new P1ExcelHelper.SelectionHandler(this.OnCellSelection));
      } catch (Exception ex) {
        if (ex.InnerException != null)
        {
          Debug.WriteLine("onUnloaded. Inner Error number:" + ex.InnerException.Message);
          Debug.WriteLine("onUnloaded, InnergetInstance. Exception:" + ex.InnerException.StackTrace);
        }
        else
          Debug.WriteLine("onUnloaded. Error:" + ex.ToString());
      }
     
    }
    /// <summary>
    /// CallerMemberName gives the name of the calling property when no name is passed.
    /// </summary>
    protected void RaisePropertyChanged([CallerMemberName] string caller = "")
    {
      if (this.PropertyChanged != null)
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(caller));
      }
    }
    private void onUnloaded(object sender, System.Windows.RoutedEventArgs e)
    {
      this.onUnloaded();
    }
    /// <summary>
    /// Any focused box other than recipients or messages, that is the delivery box, sets the
    /// pointer to 2.
    /// </summary>
    private void onGotFocus(object sender, System.Windows.RoutedEventArgs e)
    {
      if (sender == this.addressTB)
      {
        this.pointer = 0;
      }
      else if (sender == this.messageTB)
      {
        this.pointer = 1;
      }
      else
      {
        this.pointer = 2;
      }
    }
    
    /// <summary>
    /// Bound to a check box; when true, selections go into one field as they are, without clearing
    /// or splitting into columns.
    /// </summary>
    private bool isFreeformEnabled { get; set; }
    private void onChecked(object sender, System.Windows.RoutedEventArgs e)
    {
      Debug.WriteLine("OnChecked");
      isFreeformEnabled = true;

    }

    private void onUnChecked(object sender, System.Windows.RoutedEventArgs e)
    {
      Debug.WriteLine("OnUnChecked");
      isFreeformEnabled = false;
      
    }

  }
}
