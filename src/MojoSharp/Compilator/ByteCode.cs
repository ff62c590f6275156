using System.Collections.Generic;

namespace MojoSharp.Compilator
{
    /// <summary>
    /// A compiled script: literals to push and class methods to call, in running order. The
    /// arguments of a call come before it, left to right.
    /// </summary>
    public class ByteCode
    {
        public enum OpCode
        {
            Push,
            Call
        }

        public class Instruction
        {
            public OpCode Op;
            public object Value;
            public string ClassName;
            public string MethodName;
        }

        public List<Instruction> Instructions { get; } = new List<Instruction>();
    }
}
