// Replacement of HALCON's HObject (namespace HalconDotNet), written for this project: an iconic object tuple.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    /// <summary>A tuple of iconic objects: ImageData, RegionData or ContourData items.</summary>
    public partial class HObject : IDisposable
    {
        internal List<object> Items = new List<object>();

        public HObject() { }
        public HObject(HObject obj) { if (obj != null) { Items = new List<object>(obj.Items); } }
        internal HObject(IEnumerable<object> items) { Items = new List<object>(items); }

        public bool IsInitialized() { return Items.Count > 0; }
        public virtual void Dispose() { Items = new List<object>(); }

        /// <summary>The items of the given kind; throws when the object holds none or another kind.</summary>
        internal List<T> All<T>(string op) where T : class
        {
            if (Items.Count == 0 && typeof(T) != typeof(RegionData)) { throw new HalconException(op + ": object not initialized"); }
            if (Items.Any(x => !(x is T))) { throw new HalconException(op + ": wrong type of iconic object"); }
            return Items.Cast<T>().ToList();
        }

        internal T One<T>(string op) where T : class
        {
            List<T> l = All<T>(op);
            if (l.Count == 0) { throw new HalconException(op + ": object not initialized"); }
            return l[0];
        }
    }
}
