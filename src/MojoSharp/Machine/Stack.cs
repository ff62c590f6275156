using System;
using System.Collections.Generic;
using System.Globalization;

namespace MojoSharp.Machine
{
    /// <summary>
    /// The machine's value stack: script arguments are pushed left to right and popped by the
    /// commands; a command's return value is pushed for an enclosing call.
    /// </summary>
    public class Stack
    {
        private readonly Stack<object> _values = new Stack<object>();

        public void Push(object value)
        {
            _values.Push(value);
        }

        public string PopString()
        {
            return Convert.ToString(_values.Pop(), CultureInfo.InvariantCulture);
        }

        public float PopNumber()
        {
            return Convert.ToSingle(_values.Pop(), CultureInfo.InvariantCulture);
        }

        public bool PopBoolean()
        {
            return Convert.ToBoolean(_values.Pop(), CultureInfo.InvariantCulture);
        }
    }
}
