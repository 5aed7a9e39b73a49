/*
 * Turns a bound bool into a colour, light green for true and light salmon for false, for one-way
 * bindings only.
 */
using System.Globalization;

namespace M_UgariticAlphabet;

// One colour for true, another for false.
public class Bool2Farbe : IValueConverter
{
    /// <summary>
    /// The unboxing cast throws on null or non-bool values.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (bool)value ? Colors.LightGreen : Colors.LightSalmon;
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
}
