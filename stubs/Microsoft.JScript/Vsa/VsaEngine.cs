// Stand-in for JScript.NET's Microsoft.JScript.Vsa.VsaEngine: keeps one Jint engine.
namespace Microsoft.JScript.Vsa
{
    public class VsaEngine
    {
        internal readonly Jint.Engine Engine = new Jint.Engine();

        public static VsaEngine CreateEngine()
        {
            return new VsaEngine();
        }
    }
}
