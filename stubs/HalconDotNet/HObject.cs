// Stand-in for HALCON's .NET interface (HalconDotNet), which can't be had here: no registry serves
// it, and it needs HALCON's native runtime and licence. It holds only the members that
// src/MELVANIA calls, and works on byte images.
using System;

namespace HalconDotNet
{
    // An iconic object: empty, an image or a region.
    // An image has Width x Height pixels, one byte array a channel (row by row), and a domain: the
    // pixels that operators work on, null for the whole image.
    // A region is the set of pixels (Rows[i], Columns[i]).
    public class HObject : IDisposable
    {
        internal int Width, Height;
        internal byte[][] Channels;
        internal bool[] Domain;
        internal int[] Rows, Columns;

        // Makes the object empty; harmless when it is empty already.
        public void Dispose()
        {
            Channels = null;
            Domain = null;
            Rows = null;
            Columns = null;
        }

        public HObject Clone()
        {
            HObject copy = (HObject)MemberwiseClone();
            if (Channels != null)
            {
                copy.Channels = Array.ConvertAll(Channels, channel => (byte[])channel.Clone());
            }
            if (Domain != null)
            {
                copy.Domain = (bool[])Domain.Clone();
            }
            if (Rows != null)
            {
                copy.Rows = (int[])Rows.Clone();
                copy.Columns = (int[])Columns.Clone();
            }
            return copy;
        }
    }
}
