// Replacement of HALCON's HSystem (namespace HalconDotNet), written for this project: system parameters.
using System.Collections.Generic;

namespace HalconDotNet
{
    /// <summary>System parameters set by the code (e.g. "flush_graphic"), kept for the operators that read them.</summary>
    public static partial class HSystem
    {
        internal static readonly Dictionary<string, string> Params = new Dictionary<string, string> { { "flush_graphic", "true" } };

        public static void SetSystem(HTuple systemParameter, HTuple value) { lock (Params) { Params[systemParameter.S] = value.S; } }
    }
}
