// Stand-in of the host: general helpers of the generator framework.
namespace torneTec.FlexRayMM.AbstractGenerator.CommonHelpers
{
    using System;
    using System.ComponentModel;
    using System.Reflection;

    public static class GlobalHelper
    {
        /// <summary>
        /// The text of the value's [Description] attribute, or the value's name when it has none.
        /// </summary>
        public static string EnumToString(Enum value)
        {
            string name = value.ToString();
            FieldInfo field = value.GetType().GetField(name);
            if (field != null)
            {
                DescriptionAttribute description = field.GetCustomAttribute<DescriptionAttribute>();
                if (description != null)
                {
                    return description.Description;
                }
            }
            return name;
        }
    }
}
