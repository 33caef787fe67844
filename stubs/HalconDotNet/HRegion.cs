// Stand-in for HALCON's .NET interface (HalconDotNet), which can't be had here: no registry serves
// it, and it needs HALCON's native runtime and licence. It holds only the members that
// src/MELVANIA calls.
using System;
using System.Collections.Generic;

namespace HalconDotNet
{
    public class HRegion : HObject
    {
        public HRegion()
        {
        }

        // This region becomes the pixels of the rectangle centred at (row, column), turned by phi
        // radians counterclockwise, with half-lengths length1 along phi and length2 across it.
        public void GenRectangle2(double row, double column, double phi, double length1, double length2)
        {
            List<int> rows = new List<int>();
            List<int> columns = new List<int>();
            double reach = Math.Sqrt(length1 * length1 + length2 * length2);
            double cos = Math.Cos(phi), sin = Math.Sin(phi);
            for (int r = (int)Math.Floor(row - reach); r <= (int)Math.Ceiling(row + reach); r++)
            {
                for (int c = (int)Math.Floor(column - reach); c <= (int)Math.Ceiling(column + reach); c++)
                {
                    // Rows grow downwards, so a counterclockwise turn as seen on the image goes
                    // towards smaller rows.
                    double along = (c - column) * cos - (r - row) * sin;
                    double across = (c - column) * sin + (r - row) * cos;
                    if (Math.Abs(along) <= length1 + 1e-9 && Math.Abs(across) <= length2 + 1e-9)
                    {
                        rows.Add(r);
                        columns.Add(c);
                    }
                }
            }
            Dispose();
            Rows = rows.ToArray();
            Columns = columns.ToArray();
        }
    }
}
