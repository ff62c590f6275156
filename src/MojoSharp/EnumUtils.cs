using System;

namespace MojoSharp
{
    /// <summary>
    /// Enum parsing for script arguments.
    /// </summary>
    public static class EnumUtils
    {
        public static T ParseValue<T>(string value) where T : struct
        {
            return (T)Enum.Parse(typeof(T), value);
        }
    }
}
