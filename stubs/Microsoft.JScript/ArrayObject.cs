// Stand-in for JScript.NET's Microsoft.JScript.ArrayObject: a script array held by Jint.
using Jint.Native;

namespace Microsoft.JScript
{
    public class ArrayObject : JSObject
    {
        internal ArrayObject(JsArray array) : base(array)
        {
        }

        public object length
        {
            get { return ((JsArray)Instance).Length; }
        }

        public object this[int index]
        {
            get { return Eval.ToObject(((JsArray)Instance)[(uint)index]); }
        }
    }
}
