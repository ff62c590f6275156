using System;

namespace MojoSharp.Machine
{
    /// <summary>
    /// Marks a method of a Class as a script command, with its return type, parameters and help
    /// text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ClassMethodAttribute : Attribute
    {
        public string ReturnType { get; }
        public string Parameters { get; }
        public string Description { get; }

        public ClassMethodAttribute(string returnType, string parameters, string description)
        {
            ReturnType = returnType;
            Parameters = parameters;
            Description = description;
        }

        public ClassMethodAttribute(string returnType, string description) : this(returnType, string.Empty, description)
        {
        }
    }
}
