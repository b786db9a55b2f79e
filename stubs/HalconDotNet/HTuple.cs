// Replacement of HALCON's HTuple (namespace HalconDotNet), written for this project: a tuple of integers, doubles and strings.
using System;
using System.Globalization;
using System.Linq;

namespace HalconDotNet
{
    /// <summary>Element type of a tuple.</summary>
    public enum HTupleType { INTEGER = 1, DOUBLE = 2, STRING = 4, MIXED = 8, EMPTY = 15 }

    /// <summary>A HALCON control tuple; elements are long, double or string.</summary>
    public partial class HTuple
    {
        internal object[] V;

        public HTuple() { V = new object[0]; }
        public HTuple(int v) { V = new object[] { (long)v }; }
        public HTuple(long v) { V = new object[] { v }; }
        public HTuple(double v) { V = new object[] { v }; }
        public HTuple(float v) { V = new object[] { (double)v }; }
        public HTuple(string v) { V = new object[] { v }; }
        public HTuple(HTuple t) { V = (object[])t.V.Clone(); }
        public HTuple(params int[] v) { V = v.Select(x => (object)(long)x).ToArray(); }
        public HTuple(params long[] v) { V = v.Select(x => (object)x).ToArray(); }
        public HTuple(params double[] v) { V = v.Select(x => (object)x).ToArray(); }
        public HTuple(params string[] v) { V = v.Select(x => (object)x).ToArray(); }
        internal static HTuple Wrap(object[] v) { return new HTuple { V = v }; }

        public int Length { get { return V.Length; } }

        public HTupleType Type
        {
            get
            {
                if (V.Length == 0) { return HTupleType.EMPTY; }
                Type t = V[0].GetType();
                if (V.Any(x => x.GetType() != t)) { return HTupleType.MIXED; }
                return t == typeof(long) ? HTupleType.INTEGER : t == typeof(double) ? HTupleType.DOUBLE : HTupleType.STRING;
            }
        }

        public HTupleElements this[int index]
        {
            get
            {
                if (index < 0 || index >= V.Length) { throw new HalconException("HTuple index " + index + " out of range"); }
                return new HTupleElements(this, index);
            }
            set { Set(index, value.Values); }
        }

        internal void Set(int index, object[] vals)
        {
            if (index >= V.Length)
            {
                object[] n = new object[index + 1];
                Array.Copy(V, n, V.Length);
                for (int i = V.Length; i < index; i++) { n[i] = 0L; }
                V = n;
            }
            V[index] = vals.Length > 0 ? vals[0] : 0L;
        }

        private object First
        {
            get
            {
                if (V.Length == 0) { throw new HalconException("HTuple is empty"); }
                return V[0];
            }
        }

        internal static double ToD(object o)
        {
            if (o is long) { return (long)o; }
            if (o is double) { return (double)o; }
            throw new HalconException("HTuple element is not a number: " + o);
        }

        internal static long ToL(object o)
        {
            if (o is double) { return (long)(double)o; }
            if (o is long) { return (long)o; }
            throw new HalconException("HTuple element is not a number: " + o);
        }

        internal static string ToS(object o)
        {
            if (o is string) { return (string)o; }
            if (o is double) { return ((double)o).ToString(CultureInfo.InvariantCulture); }
            return ((long)o).ToString(CultureInfo.InvariantCulture);
        }

        public int I { get { return (int)ToL(First); } set { V = new object[] { (long)value }; } }
        public long L { get { return ToL(First); } set { V = new object[] { value }; } }
        public double D { get { return ToD(First); } set { V = new object[] { value }; } }
        public string S { get { return ToS(First); } set { V = new object[] { value }; } }
        public object O { get { return First; } }

        public int[] ToIArr() { return V.Select(x => (int)ToL(x)).ToArray(); }
        public double[] ToDArr() { return V.Select(ToD).ToArray(); }
        public string[] ToSArr() { return V.Select(ToS).ToArray(); }
        public string[] ToStringArray() { return ToSArr(); }

        public override string ToString()
        {
            if (V.Length == 1) { return ToS(V[0]); }
            return "[" + string.Join(",", V.Select(x => x is string ? "\"" + x + "\"" : ToS(x))) + "]";
        }

        public HTuple TupleConcat(HTuple t) { return Wrap(V.Concat(t.V).ToArray()); }
        public HTuple TupleMax() { return Wrap(new[] { V.OrderBy(ToD).Last() }); }
        public HTuple TupleRad() { return Map(x => ToD(x) * Math.PI / 180.0); }

        private HTuple Map(Func<object, object> f) { return Wrap(V.Select(f).ToArray()); }

        /// <summary>Elementwise operation; a one-element tuple is paired with every element of the other.</summary>
        private static HTuple Op(HTuple a, HTuple b, Func<long, long, object> fi, Func<double, double, object> fd, bool strings)
        {
            int n = a.Length == 1 ? b.Length : b.Length == 1 ? a.Length : a.Length;
            if (a.Length != b.Length && a.Length != 1 && b.Length != 1) { throw new HalconException("HTuple operands differ in length"); }
            object[] r = new object[n];
            for (int i = 0; i < n; i++)
            {
                object x = a.V[a.Length == 1 ? 0 : i], y = b.V[b.Length == 1 ? 0 : i];
                if (strings && (x is string || y is string)) { r[i] = ToS(x) + ToS(y); }
                else if (x is long && y is long) { r[i] = fi((long)x, (long)y); }
                else { r[i] = fd(ToD(x), ToD(y)); }
            }
            return Wrap(r);
        }

        public static HTuple operator +(HTuple a, HTuple b) { return Op(a, b, (x, y) => x + y, (x, y) => x + y, true); }
        public static HTuple operator -(HTuple a, HTuple b) { return Op(a, b, (x, y) => x - y, (x, y) => x - y, false); }
        public static HTuple operator *(HTuple a, HTuple b) { return Op(a, b, (x, y) => x * y, (x, y) => x * y, false); }
        public static HTuple operator /(HTuple a, HTuple b) { return Op(a, b, (x, y) => x / y, (x, y) => x / y, false); }

        private static int Cmp(HTuple a, HTuple b)
        {
            for (int i = 0; i < Math.Min(a.Length, b.Length); i++)
            {
                object x = a.V[i], y = b.V[i];
                int c = x is string || y is string ? string.CompareOrdinal(ToS(x), ToS(y)) : ToD(x).CompareTo(ToD(y));
                if (c != 0) { return c; }
            }
            return a.Length.CompareTo(b.Length);
        }

        public static bool operator <=(HTuple a, HTuple b) { return Cmp(a, b) <= 0; }
        public static bool operator >=(HTuple a, HTuple b) { return Cmp(a, b) >= 0; }

        public static implicit operator HTuple(int v) { return new HTuple(v); }
        public static implicit operator HTuple(double v) { return new HTuple(v); }
        public static implicit operator HTuple(float v) { return new HTuple(v); }
        public static implicit operator HTuple(string v) { return new HTuple(v); }
        public static implicit operator HTuple(int[] v) { return new HTuple(v); }
        public static implicit operator HTuple(double[] v) { return new HTuple(v); }
        public static implicit operator HTuple(HTupleElements e) { return Wrap(e.Values); }

        public static implicit operator int(HTuple t) { return t.I; }
        public static implicit operator double(HTuple t) { return t.D; }
        public static implicit operator string(HTuple t) { return t.S; }
    }
}
