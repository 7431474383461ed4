// Stand-in for JScript.NET's Microsoft.JScript.StringPrototype: only localeCompare.
using System;
using System.Globalization;

namespace Microsoft.JScript
{
    public class StringPrototype
    {
        /// <summary>
        /// -1, 0 or 1 as a comes before, with or after b in the current culture.
        /// </summary>
        public static int localeCompare(object thisob, object thatob)
        {
            return Math.Sign(string.Compare(Convert.ToString(thisob), Convert.ToString(thatob), CultureInfo.CurrentCulture, CompareOptions.None));
        }
    }
}
