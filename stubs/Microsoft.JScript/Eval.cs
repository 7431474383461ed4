// Stand-in for JScript.NET's Microsoft.JScript.Eval: runs the script on the engine's Jint engine.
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
        /// the last one declared, as JScript gives it.
        /// </summary>
        public static object JScriptEvaluate(object source, VsaEngine engine)
        {
            Prepared<Script> prepared = Engine.PrepareScript((string)source);
            JsValue value = engine.Engine.Evaluate(prepared);
            Script program = prepared.Program;
            if (program.Body.Count > 0 && program.Body[program.Body.Count - 1] is VariableDeclaration declaration)
            {
                value = engine.Engine.GetValue(((Identifier)declaration.Declarations[declaration.Declarations.Count - 1].Id).Name);
            }
            return ToObject(value);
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
