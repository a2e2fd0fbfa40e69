/*
 * Lets a string in XAML stand for a ThemeAccent: any string becomes a new parameterless
 * ThemeAccent, its text unread; other source types are refused.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using Veltabex.Wpf.MarkupExtensions;

namespace Veltabex.Wpf.Converters
{
  public class ThemeAccentConverter : TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      return new ThemeAccent();
    }
  }
}
