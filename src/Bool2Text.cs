using System.Globalization;

namespace M_UgariticAlphabet;

// The translated yes or no for a bool.
public class Bool2Text : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => App.GetResxText((bool)value ? "yes" : "no");
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
}
