/*
 * Turns script text into a flat instruction list using Sprache parser combinators. Every
 * argument's instructions are emitted before the Call that uses them, so nested calls come out in
 * the order a stack machine must run them. Whitespace and // comments may surround any token.
 * Every number becomes a float, and a text that does not fully parse throws instead of returning a
 * partial list.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sprache;

namespace MojoSharp.Compilator
{
    /// <summary>
    /// Compiles MojoSharp scripts: script = { call ";" }, call = Name "." Name "(" [ arg { "," arg } ] ")",
    /// arg = string | number | true | false | call, with // comments. A syntax error throws
    /// ParseException.
    /// </summary>
    public class Compiler
    {
        private static readonly Parser<string> Comment =
            from open in Parse.String("//")
            from text in Parse.CharExcept('\n').Many().Text()
            select text;

        /// <summary>
        /// Any run of whitespace and comments, including an empty one.
        /// </summary>
        private static readonly Parser<IEnumerable<string>> Gap =
            Parse.WhiteSpace.Once().Text().Or(Comment).Many();

        private static Parser<T> Token<T>(Parser<T> parser)
        {
            return from before in Gap
                   from item in parser
                   from after in Gap
                   select item;
        }

        private static readonly Parser<string> Name =
            Token(Parse.Identifier(Parse.Letter.Or(Parse.Char('_')), Parse.LetterOrDigit.Or(Parse.Char('_'))));

        /// <summary>
        /// A string has no escapes and ends at the next quote. The surrounding gaps are added by
        /// Token in Literal.
        /// </summary>
        private static readonly Parser<object> StringLiteral =
            from open in Parse.Char('"')
            from text in Parse.CharExcept('"').Many().Text()
            from close in Parse.Char('"')
            select (object)text;

        /// <summary>
        /// An optional minus sign, at least one digit and an optional fraction are allowed. The
        /// number is parsed with the invariant culture, so "-1.5" yields -1.5f whatever the
        /// machine's locale.
        /// </summary>
        private static readonly Parser<object> NumberLiteral =
            from sign in Parse.Char('-').Optional()
            from whole in Parse.Digit.AtLeastOnce().Text()
            from fraction in Parse.Char('.').Then(_ => Parse.Digit.AtLeastOnce().Text()).Optional()
            select (object)float.Parse((sign.IsDefined ? "-" : "") + whole + (fraction.IsDefined ? "." + fraction.Get() : ""), CultureInfo.InvariantCulture);

        private static readonly Parser<object> BooleanLiteral =
            Parse.String("true").Return((object)true).Or(Parse.String("false").Return((object)false));

        private static readonly Parser<IEnumerable<ByteCode.Instruction>> Literal =
            from value in Token(StringLiteral.Or(NumberLiteral).Or(BooleanLiteral))
            select new[] { new ByteCode.Instruction { Op = ByteCode.OpCode.Push, Value = value } };

        /// <summary>
        /// Parse.Ref delays the lookup of Argument, which is declared further down. For example,
        /// Logger.Log(FreeRoute.GetEntitySpeed("crossing")) becomes Push "crossing", Call
        /// FreeRoute.GetEntitySpeed, Call Logger.Log.
        /// </summary>
        private static readonly Parser<IEnumerable<ByteCode.Instruction>> Call =
            from className in Name
            from dot in Parse.Char('.')
            from methodName in Name
            from open in Token(Parse.Char('('))
            from args in Parse.Ref(() => Argument).DelimitedBy(Token(Parse.Char(','))).Optional()
            from close in Token(Parse.Char(')'))
            select args.GetOrElse(Enumerable.Empty<IEnumerable<ByteCode.Instruction>>()).SelectMany(a => a)
                .Concat(new[] { new ByteCode.Instruction { Op = ByteCode.OpCode.Call, ClassName = className, MethodName = methodName } })
                .ToList();

        /// <summary>
        /// Call is tried before Literal, so an argument that starts with a name is read as a nested
        /// call.
        /// </summary>
        private static readonly Parser<IEnumerable<ByteCode.Instruction>> Argument = Call.Or(Literal);

        /// <summary>
        /// Gap.End allows only whitespace or comments after the last statement. Anything else there
        /// makes Parse throw ParseException.
        /// </summary>
        private static readonly Parser<IEnumerable<ByteCode.Instruction>> Script =
            from statements in (from call in Call from end in Token(Parse.Char(';')) select call).Many()
            from rest in Gap.End()
            select statements.SelectMany(s => s).ToList();

        public ByteCode Compile(string text)
        {
            var byteCode = new ByteCode();
            byteCode.Instructions.AddRange(Script.Parse(text));
            return byteCode;
        }
    }
}
