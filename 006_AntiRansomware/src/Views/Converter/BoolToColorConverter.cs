/*
 * Converts a bool into one of two application brushes. True gives ForegroundColorBrush, and
 * anything else, including null or a non-bool value, gives LightMainColorBrush. ConvertBack does
 * not reverse this mapping. It returns true only for Visibility.Collapsed and false otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AntiRansomware.Views.Converter
{
    public class BoolToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value as bool? == true)
            {
                return Application.Current.FindResource("ForegroundColorBrush");
            }
            else
            {
                return Application.Current.FindResource("LightMainColorBrush");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value as Visibility? == Visibility.Collapsed)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
