/*
 * Type converter that turns a SchemeConstraint into its Name when a string is requested; every
 * other conversion uses the base TypeConverter.
 */
namespace Vision.DataAccess.DBSchemaInfo.Converters
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    internal class SchemeConstraintConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Any value that is not a SchemeConstraint, including null, goes to the base
            // implementation.
            if ((destinationType == typeof(string)) && (value is SchemeConstraint)) 
            {
                return ((SchemeConstraint)value).Name;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
