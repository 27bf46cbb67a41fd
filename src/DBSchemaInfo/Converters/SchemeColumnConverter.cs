/*
 * Type converter that turns a SchemeColumn into its Name when a string is requested and leaves
 * every other conversion to the default TypeConverter behavior.
 */
namespace Vision.DataAccess.DBSchemaInfo.Converters
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    internal class SchemeColumnConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A null value fails the type test and goes to the base implementation.
            if ((destinationType == typeof(string)) && (value is SchemeColumn))
            {
                return ((SchemeColumn)value).Name;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
