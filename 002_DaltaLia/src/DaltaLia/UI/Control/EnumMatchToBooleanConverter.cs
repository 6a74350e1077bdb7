using System;
using System.Windows.Data;

namespace DaltaLia.UI.Control
{

    /// <summary>
    /// Binds a radio button's IsChecked to an enum property: the button is checked when the bound
    /// value's name matches the ConverterParameter.
    /// </summary>
    public class EnumMatchToBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Implements Convert to produce a boolean Value as per parameter
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
                return false;
            string checkValue = value.ToString();
            string targetValue = parameter.ToString();
            // Compares by name, ignoring case, so "Apply" and "apply" both match.
            return checkValue.Equals(targetValue, StringComparison.InvariantCultureIgnoreCase);
        }
        /// <summary>
        /// Implements ConvertBack to create the Value from boolean 
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
                return null;
            bool useValue = (bool)value;
            string targetValue = parameter.ToString();
            // An unchecked button returns null rather than a value, so only the button being
            // checked sets the enum.
            if (useValue)
            {
                // Parses ignoring case, as Convert matches. Enum.Parse throws if the parameter is not
                // a member name of the target enum.
                return Enum.Parse(targetType, targetValue, true);
            }
            return null;
        }
    }
}
