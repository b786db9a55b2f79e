// Replacement of HALCON's HalconException (namespace HalconDotNet), written for this project.
using System;

namespace HalconDotNet
{
    /// <summary>Thrown by an operator that fails, as HALCON does.</summary>
    public partial class HalconException : Exception
    {
        public HalconException(string message) : base(message) { }
        public HalconException(string message, Exception inner) : base(message, inner) { }
    }
}
