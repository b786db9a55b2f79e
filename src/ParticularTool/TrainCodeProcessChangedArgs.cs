/*
 * Event data pairing a success flag with a code string; the constructor sets both, and handlers
 * can still overwrite either through the public setters.
 */
using System;

namespace BelnoTor.ParticularTool
{
    public class TrainCodeProcessChangedArgs : EventArgs
    {
        public TrainCodeProcessChangedArgs(bool IsOk, string CodeString)
        {
            this.IsSuccess = IsOk;
            this.CodeString = CodeString;
        }

        public bool IsSuccess
        {
            get;
            set;
        }

        public string CodeString
        {
            get;
            set;
        }
    }
}
