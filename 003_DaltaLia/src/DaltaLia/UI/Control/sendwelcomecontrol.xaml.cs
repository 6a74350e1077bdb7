using ExcelAddin.Rest.Entity;
using log4net;
using Microsoft.Practices.Prism.PubSubEvents;
using DalleBex;
using DaltaLia.Database.Utils;
using DaltaLia.Helper;
using DaltaLia.Rest;
using DaltaLia.UI.ExcelForm;
using System.Runtime.CompilerServices;
using System.Windows.Ink;
using System.Windows;
using System.Windows.Controls;

namespace DaltaLia.UI.Control
{
  /// <summary>
  /// Interaction logic for SendWelcomeControl.xaml
  /// </summary>
  public partial class SendWelcomeControl : UserControl
  {
    public enum RadioSelected { BASIC, MULTI, TEMPLATE, FILE_UPLOAD};
    /// <summary>
    /// Gives the checked radio button. TEMPLATE is the fallback, so it is also returned when no
    /// button is checked.
    /// </summary>
    public RadioSelected SelectedOption {
      get {
        if (basicRadioButton.IsChecked.HasValue && basicRadioButton.IsChecked.Value)
          return RadioSelected.BASIC;
        if (multiRadioButton.IsChecked.HasValue && multiRadioButton.IsChecked.Value)
          return RadioSelected.MULTI;
        if (uploadRadioButton.IsChecked.HasValue && uploadRadioButton.IsChecked.Value)
          return RadioSelected.FILE_UPLOAD;

        return RadioSelected.TEMPLATE;
      }
    }
    
    public SendWelcomeControl()
    {
      InitializeComponent();
    }
  }
}
