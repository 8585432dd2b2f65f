namespace TordeVik
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// OSD hubs key mode to visiablity converter.
    /// </summary>
    public class OsdHubsKeyModeToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Return visiability by OsdHubsKeyModes value.
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">cultur</param>
        /// <returns>return visiablility by OsdHubsKeyModes value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be an OsdHubsKeyModes; the cast to int gives its flag bits.
            var hubsKeyMode = (int)(OsdHubsKeyModes)value;
            // Visible when every bit of the mode is also set in the parameter mask. With mask "6",
            // mode 2 gives 2 & 6 = 2, so Visible; mode 1 gives 1 & 6 = 0, so Collapsed. Mode 0 is
            // always Visible. A parameter that does not parse as an int throws.
            return (hubsKeyMode & int.Parse(parameter.ToString())) == hubsKeyMode ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Convert back visiability to OsdHubsKeyModes value.
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns>always null</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
