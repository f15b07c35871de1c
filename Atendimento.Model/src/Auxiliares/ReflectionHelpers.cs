/*
 * Maps enum values to and from the text of their Description attributes, using the member name
 * where a member has no attribute. Description(object) reads a value's attribute, Description<I>
 * reads one on a named property of I, and GetValueFromDescription<T> scans T's fields for matching
 * text.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Atendimento.Model.Auxiliares
{
    public static class ReflectionHelpers
    {
        public static string Description(this object objEnum)
        {

            if (objEnum == null)
            {
                return null;
            }

            // Finds the field named by ToString; an undefined value such as (EnumSexo)9 prints as
            // "9", matches no field and yields null.
            var fi = objEnum.GetType().GetField(objEnum.ToString());

            if (fi == null)
            {
                return null;
            }

            var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes.Length == 0)
            {
                return objEnum.ToString();
            }

            return attributes[0].Description;
        }

        public static string Description<I>(string property)
        {
            // Yields null when the property is missing or has no Description attribute.
            return (typeof(I)?.GetProperty(property)?.GetCustomAttribute(typeof(DescriptionAttribute)) as DescriptionAttribute)?.Description;

        }

        public static T GetValueFromDescription<T>(this string description)
        {
            var type = typeof(T);
            if (!type.IsEnum)
            {
                throw new InvalidOperationException();
            }

            // The first matching field wins, and a member that has a Description matches only that
            // text: "A+" gives EnumTipoSanguineo.A_Positivo, while "A_Positivo" falls through to
            // the exception.
            foreach (var field in type.GetFields())
            {
                if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
                {
                    if (attribute.Description == description)
                    {
                        return (T)field.GetValue(null);
                    }
                }
                else
                {
                    if (field.Name == description)
                    {
                        return (T)field.GetValue(null);
                    }
                }
            }
            // Reached when nothing matches; the string comparison is exact and case-sensitive.
            throw new ArgumentException("Not found.", nameof(description));
        }
    }
}
