// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit), which is not served by the package
// registry here: only DateTimePicker, as a plain WPF control with a Value property, and the XAML
// namespace mapping, enough for the add-in's XAML and code-behind to compile. It has no template and
// no picking UI; WPF does not run here anyway.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class DateTimePicker : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(DateTime?), typeof(DateTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The chosen date and time, or null when none is chosen.
        /// </summary>
        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }
}
