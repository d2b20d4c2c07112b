// Stand-in for Xceed.Wpf.Toolkit's DecimalUpDown and IntegerUpDown, which no registry here serves:
// a text box whose value stays within Minimum and Maximum and steps by Increment with the Up and Down keys.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Unlike Xceed's controls, these keep the value only in Text, with no Value property, and
    /// Minimum, Maximum and Increment start at zero.
    /// </summary>
    public abstract class UpDownBase : TextBox
    {
        public decimal Minimum { get; set; }
        public decimal Maximum { get; set; }
        public decimal Increment { get; set; }

        protected virtual decimal Round(decimal value) => value;

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                decimal.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var value);
                Keep(value + (e.Key == Key.Up ? Increment : -Increment));
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            if (decimal.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var value))
            {
                Keep(value);
            }
            base.OnLostFocus(e);
        }

        private void Keep(decimal value)
        {
            Text = Round(Math.Min(Maximum, Math.Max(Minimum, value))).ToString(CultureInfo.CurrentCulture);
        }
    }

    public class DecimalUpDown : UpDownBase
    {
    }

    public class IntegerUpDown : UpDownBase
    {
        protected override decimal Round(decimal value) => Math.Round(value);
    }
}
