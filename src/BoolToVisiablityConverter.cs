namespace TordeVik
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Bool to visiablity converter.
    /// </summary>
    public class BoolToVisiablityConverter : IValueConverter
    {
        /// <summary>
        /// Return visiability by bool value.
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">cultur</param>
        /// <returns>return visiablility by bool value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A false value gives Collapsed, not Hidden, so the element also gives up its layout
            // space. A value that is not a bool throws on the cast, and so does null.
            return (bool)value ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Convert back visiability to bool value.
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns>visiablility by bool value</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hands back the ConverterParameter as it is and ignores the visibility passed in.
            return parameter;
        }
    }
}
