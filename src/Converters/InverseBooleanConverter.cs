/*
 * Value converter that negates a bound boolean, for one-way use only, because ConvertBack throws
 * NotSupportedException.
 */
using Avalonia.Data.Converters;
using System;
using System.Globalization;

namespace CalneMex.Converters;
public class InverseBooleanConverter : IValueConverter
{
    public object? Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
    {
        if (value is bool b)
        {
            return !b;
        }
        // Null or non-bool input falls through to true.
        return true;
    }

    public object? ConvertBack(object? value, Type? targetType, object? parameter, CultureInfo? culture)
    {
        throw new NotSupportedException();
    }
}
