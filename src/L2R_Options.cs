/*
 * Ignores the bound value and returns what App.SetFlowDirection gives: right to left for Arabic,
 * left to right otherwise.
 */
using System.Globalization;

namespace M_UgariticAlphabet;

// The app's reading direction, from its language.
public class L2R_Options : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => App.SetFlowDirection();
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
}
