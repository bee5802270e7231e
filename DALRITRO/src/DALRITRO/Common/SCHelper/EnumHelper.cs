using System;
using System.ComponentModel;
using System.Reflection;

namespace DALRITRO.Common.SCHelper
{
    /// <summary>
    /// Marks an enum value whose stored permission bit has the inverted meaning
    /// </summary>
    public class NoRightValueAttribute : System.Attribute     
    {
        private bool _default;

        public bool DefaultValue
        {
            get { return _default; }

        }
        public NoRightValueAttribute(bool defaultValue)
        {
            this._default = defaultValue;
        }
    }

    public class EnumHelper
    {
        /// <summary>
        /// Combined flag values or values not defined in the enum have no matching field, so fi is
        /// null and this throws.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            //
            // Skips the exception if it has no description (uses the name instead)
            //
            FieldInfo fi = value.GetType().GetField(value.ToString());

            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;

            return value.ToString();
        }

        /// <summary>
        /// Returns the attribute's value, not merely whether the attribute is present, so
        /// [NoRightValue(false)] behaves like having no attribute. Combined flags throw, as in
        /// GetEnumDescription.
        /// </summary>
        public static bool GetEnumNoRightValue(Enum value)
        {
            //
            // Skips the exception if it has no value. Returns false if so
            //
            FieldInfo fi = value.GetType().GetField(value.ToString());

            NoRightValueAttribute[] attributes = (NoRightValueAttribute[])fi.GetCustomAttributes(typeof(NoRightValueAttribute), false);

            if (attributes != null && attributes.Length > 0)
                return attributes[0].DefaultValue;

            return false;
        }
    }
}
