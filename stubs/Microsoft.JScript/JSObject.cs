// Stand-in for JScript.NET's Microsoft.JScript.JSObject: a script object held by Jint.
using Jint.Native.Object;

namespace Microsoft.JScript
{
    public class JSObject
    {
        internal readonly ObjectInstance Instance;

        internal JSObject(ObjectInstance instance)
        {
            Instance = instance;
        }

        public object this[string name]
        {
            get { return Eval.ToObject(Instance.Get(name)); }
        }
    }
}
