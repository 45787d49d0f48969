// Stand-in for the outside Renmerix.CSContracts.Util.EnumUtil and LocalizedEnumUtil (enum descriptions): called members only, descriptions returned unlocalised.
using System.ComponentModel;
using System.Reflection;

namespace Renmerix.CSContracts.Util
{
    public static partial class EnumUtil
    {
        /// <summary>
        /// The [Description] of the enum value, or its name when it has none.
        /// </summary>
        public static string GetEnumDescription(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            string name = value.ToString();
            FieldInfo field = value.GetType().GetField(name);
            var attribute = field?.GetCustomAttribute<DescriptionAttribute>();
            return attribute?.Description ?? name;
        }

        /// <summary>
        /// The value of <paramref name="enumType"/> whose description is <paramref name="description"/>; null if none.
        /// </summary>
        public static object GetEnumFromDescription(string description, Type enumType)
        {
            foreach (object value in Enum.GetValues(enumType))
            {
                if (GetEnumDescription(value) == description)
                {
                    return value;
                }
            }
            return null;
        }
    }

    public static partial class LocalizedEnumUtil
    {
        public static string GetEnumDescription(object value)
        {
            return EnumUtil.GetEnumDescription(value);
        }

        /// <summary>
        /// The descriptions of every value of <typeparamref name="T"/>, in declaration order.
        /// </summary>
        public static string[] GetEnumDescriptions<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<object>().Select(EnumUtil.GetEnumDescription).ToArray();
        }
    }
}
