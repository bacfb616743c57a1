/*
 * Extension methods that read an attribute from an enum member by reflection. GetDescription falls
 * back to the member name when the member has no DescriptionAttribute.
 */
using System;

namespace ObtaRel.CoreTech.Interface
{
    public static class EnumHelper
    {
        public static T GetAttribute<T>(this Enum value)
            where T : Attribute
        {
            var type = value.GetType();
            // Only a defined, named member works here. For an undefined value the lookup returns
            // an empty array and indexing it throws.
            var memberInfo = type.GetMember(value.ToString());
            var attributes = memberInfo[0].GetCustomAttributes(typeof(T), false);
            return attributes.Length > 0 ? (T)attributes[0] : null;
        }

        public static string GetDescription(this Enum value)
        {
            var attribute = value.GetAttribute<System.ComponentModel.DescriptionAttribute>();
            return attribute != null ? attribute.Description : value.ToString();
        }
    }
}
