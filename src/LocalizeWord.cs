/*
 * Looks up the bound string as a resource key through App.GetResxText; any non-string value is
 * passed on as null.
 */
using System.Globalization;

namespace M_UgariticAlphabet;

// The translation of the word it gets.
public class LocalizeWord : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => App.GetResxText(value as string);
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
}
