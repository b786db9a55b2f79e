/*
 * Pairs a displayed HALCON object with the graphic-settings snapshot it is drawn with. clear
 * empties the settings and disposes the object.
 */
using System.Collections;
using HalconDotNet;

namespace BelnoTor.HDisplayROI
{
    public class HObjectEntry
    {
        public Hashtable gContext;
        public HObject HObj;

        public HObjectEntry(HObject obj, Hashtable gc)
        {
            gContext = gc;
            HObj = obj;
        }

        public void clear()
        {
            gContext.Clear();
            HObj.Dispose();
        }
    }
}
