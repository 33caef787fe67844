// Stand-in for HALCON's .NET interface (HalconDotNet), which can't be had here: no registry serves
// it, and it needs HALCON's native runtime and licence. It holds only the members that
// src/MELVANIA calls.
using System;

namespace HalconDotNet
{
    // A tuple of control values: ints, doubles or strings.
    public class HTuple : IDisposable
    {
        internal object[] Values;

        public HTuple()
        {
            Values = new object[0];
        }

        public HTuple(params double[] values)
        {
            Values = Array.ConvertAll(values, value => (object)value);
        }

        internal HTuple(object[] values)
        {
            Values = values;
        }

        public static implicit operator HTuple(int value)
        {
            return new HTuple(new object[] { value });
        }

        public static implicit operator HTuple(double value)
        {
            return new HTuple(value);
        }

        public static implicit operator HTuple(string value)
        {
            return new HTuple(new object[] { value });
        }

        public int Length
        {
            get { return Values.Length; }
        }

        public int I
        {
            get { return (int)this[0]; }
        }

        public HTupleElement this[int index]
        {
            get { return new HTupleElement(Values[index]); }
        }

        // A tuple holds no native memory here, so there is nothing to free.
        public void Dispose()
        {
        }

        internal double D(int index)
        {
            return Convert.ToDouble(Values[index]);
        }
    }

    public class HTupleElement
    {
        private readonly object value;

        internal HTupleElement(object value)
        {
            this.value = value;
        }

        public static explicit operator int(HTupleElement element)
        {
            return (int)Convert.ToDouble(element.value);
        }

        public static explicit operator double(HTupleElement element)
        {
            return Convert.ToDouble(element.value);
        }
    }
}
