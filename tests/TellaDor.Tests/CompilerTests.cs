/*
 * Checks that the script compiler emits every argument, nested calls included, ahead of the call
 * that takes it, and skips comments and stray whitespace. It also checks that each malformed
 * script both throws a ParseException from Compile and gets exactly one error from ParseReporter.
 */
using System.Linq;
using MojoSharp.Compilator;
using MojoSharp.Parseator.Report;
using Sprache;
using Xunit;

namespace TellaDor.Tests
{
    public class CompilerTests
    {
        [Fact]
        public void CompilesArgumentsBeforeTheirCall()
        {
            var code = new Compiler().Compile("// start\nA.B(\"x y\", -1.5, true, C.D(false));\n  E.F() ;");
            // Calls print as Class.Method and other instructions as their value. A.B's four
            // arguments come first, with C.D's own argument false ahead of C.D, then A.B, then the
            // separate statement E.F.
            var text = code.Instructions.Select(i => i.Op == ByteCode.OpCode.Call ? i.ClassName + "." + i.MethodName : i.Value.ToString());
            Assert.Equal(new[] { "x y", "-1.5", "True", "False", "C.D", "A.B", "E.F" }, text);
        }

        [Theory]
        [InlineData("A.B()")]
        [InlineData("A.B(1 2);")]
        [InlineData("A(1);")]
        [InlineData("A.B(\"open);")]
        public void ReportsSyntaxErrors(string script)
        {
            Assert.Throws<ParseException>(() => new Compiler().Compile(script));
            Assert.Single(ParseReporter.Report(script).GetAllErrors());
        }
    }
}
