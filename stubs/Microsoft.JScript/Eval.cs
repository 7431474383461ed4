// Stand-in for JScript.NET's Microsoft.JScript.Eval: reads the data a script declares on the engine's
// Jint engine, and runs no script that does more than declare it.
using System;
using System.Linq;
using Acornima;
using Acornima.Ast;
using Jint;
using Jint.Native;
using Microsoft.JScript.Vsa;

namespace Microsoft.JScript
{
    public class Eval
    {
        /// <summary>
        /// Returns the script's value; where its last statement declares variables, the value of
        /// the last one declared, as JScript gives it. A script that does more than declare
        /// variables with literal values (a call, a function, an operator other than unary minus)
        /// is refused with a NotSupportedException, since the scripts are answers from the network.
        /// </summary>
        public static object JScriptEvaluate(object source, VsaEngine engine)
        {
            Prepared<Script> prepared = Engine.PrepareScript((string)source);
            Script program = prepared.Program;
            if (!program.DescendantNodesAndSelf().All(IsData))
            {
                throw new NotSupportedException("The script does more than declare data.");
            }
            JsValue value = engine.Engine.Evaluate(prepared);
            if (program.Body.Count > 0 && program.Body[program.Body.Count - 1] is VariableDeclaration declaration)
            {
                value = engine.Engine.GetValue(((Identifier)declaration.Declarations[declaration.Declarations.Count - 1].Id).Name);
            }
            return ToObject(value);
        }

        private static bool IsData(Node node)
        {
            return node is Script || node is VariableDeclaration || node is VariableDeclarator || node is Identifier
                || node is Literal || node is ArrayExpression || node is ObjectExpression || node is ObjectProperty
                || (node is UnaryExpression unary && unary.Operator == Operator.UnaryNegation);
        }

        internal static object ToObject(JsValue value)
        {
            if (value.IsString())
            {
                return value.AsString();
            }
            if (value.IsNumber())
            {
                return value.AsNumber();
            }
            if (value.IsBoolean())
            {
                return value.AsBoolean();
            }
            if (value.IsArray())
            {
                return new ArrayObject(value.AsArray());
            }
            if (value.IsObject())
            {
                return new JSObject(value.AsObject());
            }
            return null;
        }
    }
}
