// Replacement of HALCON's HTupleElements (namespace HalconDotNet), written for this project: indexed tuple elements.
namespace HalconDotNet
{
    /// <summary>Element(s) of a tuple picked by an index; reading converts, assigning through the tuple's indexer writes back.</summary>
    public partial class HTupleElements
    {
        private readonly HTuple parent;
        private readonly int index;
        private readonly object[] own;

        internal HTupleElements(HTuple parent, int index) { this.parent = parent; this.index = index; }
        internal HTupleElements(object[] values) { own = values; }

        internal object[] Values { get { return own ?? new[] { parent.V[index] }; } }
        private object Value { get { object[] v = Values; if (v.Length == 0) { throw new HalconException("HTuple is empty"); } return v[0]; } }

        public int I { get { return (int)HTuple.ToL(Value); } set { Put(value); } }
        public double D { get { return HTuple.ToD(Value); } set { Put(value); } }
        public float F { get { return (float)HTuple.ToD(Value); } set { Put(value); } }
        public string S { get { return HTuple.ToS(Value); } set { Put(value); } }
        public object O { get { return Value; } }

        private void Put(object v)
        {
            if (v is int) { v = (long)(int)v; }
            else if (v is float) { v = (double)(float)v; }
            if (own != null) { own[0] = v; } else { parent.V[index] = v; }
        }

        public override string ToString() { return HTuple.ToS(Value); }

        public static implicit operator HTupleElements(int v) { return new HTupleElements(new object[] { (long)v }); }
        public static implicit operator HTupleElements(double v) { return new HTupleElements(new object[] { v }); }
        public static implicit operator HTupleElements(HTuple t) { return new HTupleElements((object[])t.V.Clone()); }

        public static implicit operator int(HTupleElements e) { return e.I; }
        public static implicit operator double(HTupleElements e) { return e.D; }
        public static implicit operator string(HTupleElements e) { return e.S; }
    }
}
