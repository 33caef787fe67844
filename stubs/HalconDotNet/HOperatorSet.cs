// Stand-in for HALCON's .NET interface (HalconDotNet), which can't be had here: no registry serves
// it, and it needs HALCON's native runtime and licence. It holds only the operators that
// src/MELVANIA calls, and GenImageConst and Compose3 for callers that make an input image. They
// work on byte images, on every channel.
using System;

namespace HalconDotNet
{
    public static class HOperatorSet
    {
        public static void GenEmptyObj(out HObject emptyObject)
        {
            emptyObject = new HObject();
        }

        // "byte" is the only pixel type of this stand-in; every pixel is 0.
        public static void GenImageConst(out HObject image, HTuple type, HTuple width, HTuple height)
        {
            image = new HObject { Width = (int)width.D(0), Height = (int)height.D(0) };
            image.Channels = new[] { new byte[image.Width * image.Height] };
        }

        // An empty tuple for an object that is not an image.
        public static void CountChannels(HObject multiChannelImage, out HTuple channels)
        {
            channels = multiChannelImage.Channels == null ? new HTuple() : multiChannelImage.Channels.Length;
        }

        public static void Decompose3(HObject multiChannelImage, out HObject image1, out HObject image2, out HObject image3)
        {
            byte[][] channels = multiChannelImage.Channels;
            image1 = NewImage(multiChannelImage, (byte[])channels[0].Clone());
            image2 = NewImage(multiChannelImage, (byte[])channels[1].Clone());
            image3 = NewImage(multiChannelImage, (byte[])channels[2].Clone());
        }

        public static void Compose3(HObject image1, HObject image2, HObject image3, out HObject multiChannelImage)
        {
            multiChannelImage = NewImage(image1, (byte[])image1.Channels[0].Clone(), (byte[])image2.Channels[0].Clone(), (byte[])image3.Channels[0].Clone());
        }

        public static void CopyImage(HObject image, out HObject imageCopy)
        {
            imageCopy = image.Clone();
        }

        public static void Rgb1ToGray(HObject rgbImage, out HObject grayImage)
        {
            byte[][] rgb = rgbImage.Channels;
            byte[] gray = new byte[rgb[0].Length];
            for (int i = 0; i < gray.Length; i++)
            {
                gray[i] = (byte)Math.Round(0.299 * rgb[0][i] + 0.587 * rgb[1][i] + 0.114 * rgb[2][i]);
            }
            grayImage = NewImage(rgbImage, gray);
        }

        // "hls" gives hue, lightness and saturation; "hsv" hue, saturation and value; "hsi" hue,
        // saturation and intensity. A full turn of hue maps onto 0..255.
        public static void TransFromRgb(HObject imageRed, HObject imageGreen, HObject imageBlue, out HObject imageResult1, out HObject imageResult2, out HObject imageResult3, HTuple colorSpace)
        {
            string space = (string)colorSpace.Values[0];
            if (space != "hls" && space != "hsv" && space != "hsi")
            {
                throw new ArgumentException("colour space not supported: " + space);
            }
            byte[] red = imageRed.Channels[0], green = imageGreen.Channels[0], blue = imageBlue.Channels[0];
            byte[] hue = new byte[red.Length], second = new byte[red.Length], third = new byte[red.Length];
            for (int i = 0; i < red.Length; i++)
            {
                double r = red[i] / 255.0, g = green[i] / 255.0, b = blue[i] / 255.0;
                double max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b)), chroma = max - min;
                double degrees = chroma == 0 ? 0 : max == r ? 60 * ((g - b) / chroma) : max == g ? 60 * ((b - r) / chroma + 2) : 60 * ((r - g) / chroma + 4);
                hue[i] = ToByte((degrees + 360) % 360 / 360);
                if (space == "hls")
                {
                    double lightness = (max + min) / 2;
                    second[i] = ToByte(lightness);
                    third[i] = ToByte(chroma == 0 ? 0 : chroma / (1 - Math.Abs(2 * lightness - 1)));
                }
                else if (space == "hsv")
                {
                    second[i] = ToByte(max == 0 ? 0 : chroma / max);
                    third[i] = ToByte(max);
                }
                else
                {
                    double intensity = (r + g + b) / 3;
                    second[i] = ToByte(intensity == 0 ? 0 : 1 - min / intensity);
                    third[i] = ToByte(intensity);
                }
            }
            imageResult1 = NewImage(imageRed, hue);
            imageResult2 = NewImage(imageRed, second);
            imageResult3 = NewImage(imageRed, third);
        }

        // A copy whose domain is the part of the region that lies within the image.
        public static void ReduceDomain(HObject image, HRegion region, out HObject imageReduced)
        {
            imageReduced = image.Clone();
            imageReduced.Domain = new bool[image.Width * image.Height];
            for (int i = 0; i < region.Rows.Length; i++)
            {
                if (Inside(image, region.Rows[i], region.Columns[i]))
                {
                    imageReduced.Domain[region.Rows[i] * image.Width + region.Columns[i]] = true;
                }
            }
        }

        public static void GrayErosionShape(HObject image, out HObject imageMin, HTuple maskWidth, HTuple maskHeight, HTuple maskShape)
        {
            imageMin = Rank(image, maskWidth, maskHeight, maskShape, false);
        }

        public static void GrayDilationShape(HObject image, out HObject imageMax, HTuple maskWidth, HTuple maskHeight, HTuple maskShape)
        {
            imageMax = Rank(image, maskWidth, maskHeight, maskShape, true);
        }

        public static void GrayOpeningShape(HObject image, out HObject imageOpening, HTuple maskWidth, HTuple maskHeight, HTuple maskShape)
        {
            imageOpening = Rank(Rank(image, maskWidth, maskHeight, maskShape, false), maskWidth, maskHeight, maskShape, true);
        }

        public static void GrayClosingShape(HObject image, out HObject imageClosing, HTuple maskWidth, HTuple maskHeight, HTuple maskShape)
        {
            imageClosing = Rank(Rank(image, maskWidth, maskHeight, maskShape, true), maskWidth, maskHeight, maskShape, false);
        }

        public static void GetRegionPoints(HRegion region, out HTuple rows, out HTuple columns)
        {
            rows = new HTuple(Array.ConvertAll(region.Rows, row => (object)row));
            columns = new HTuple(Array.ConvertAll(region.Columns, column => (object)column));
        }

        // Reads the first channel; a point outside the image throws.
        public static void GetGrayval(HObject image, HTuple row, HTuple column, out HTuple grayval)
        {
            object[] values = new object[row.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = (int)image.Channels[0][Index(image, row, column, i)];
            }
            grayval = new HTuple(values);
        }

        // Writes the first channel of this image object itself.
        public static void SetGrayval(HObject image, HTuple row, HTuple column, HTuple grayval)
        {
            for (int i = 0; i < row.Length; i++)
            {
                image.Channels[0][Index(image, row, column, i)] = (byte)grayval.D(i);
            }
        }

        // Turns the image by phi degrees counterclockwise, as it is seen, about its centre; each
        // pixel takes the nearest source pixel, and pixels with no source are 0. Only nearest
        // neighbour is done here, whatever the interpolation.
        public static void RotateImage(HObject image, out HObject imageRotate, HTuple phi, HTuple interpolation)
        {
            double radians = phi.D(0) * Math.PI / 180, cos = Math.Cos(radians), sin = Math.Sin(radians);
            double centreRow = (image.Height - 1) / 2.0, centreColumn = (image.Width - 1) / 2.0;
            imageRotate = new HObject { Width = image.Width, Height = image.Height };
            imageRotate.Channels = Array.ConvertAll(image.Channels, channel => new byte[channel.Length]);
            for (int r = 0; r < image.Height; r++)
            {
                for (int c = 0; c < image.Width; c++)
                {
                    int sourceRow = (int)Math.Round(centreRow + (c - centreColumn) * sin + (r - centreRow) * cos);
                    int sourceColumn = (int)Math.Round(centreColumn + (c - centreColumn) * cos - (r - centreRow) * sin);
                    if (Inside(image, sourceRow, sourceColumn))
                    {
                        for (int ch = 0; ch < image.Channels.Length; ch++)
                        {
                            imageRotate.Channels[ch][r * image.Width + c] = image.Channels[ch][sourceRow * image.Width + sourceColumn];
                        }
                    }
                }
            }
        }

        // "row" turns the image upside down, "column" left to right, "diagonal" swaps rows and
        // columns.
        public static void MirrorImage(HObject image, out HObject imageMirror, HTuple mode)
        {
            string how = (string)mode.Values[0];
            bool diagonal = how == "diagonal";
            if (!diagonal && how != "row" && how != "column")
            {
                throw new ArgumentException("mirror mode not supported: " + how);
            }
            int width = image.Width, height = image.Height;
            imageMirror = new HObject { Width = diagonal ? height : width, Height = diagonal ? width : height };
            imageMirror.Channels = Array.ConvertAll(image.Channels, channel => new byte[channel.Length]);
            for (int r = 0; r < height; r++)
            {
                for (int c = 0; c < width; c++)
                {
                    int target = diagonal ? c * height + r : how == "row" ? (height - 1 - r) * width + c : r * width + width - 1 - c;
                    for (int ch = 0; ch < image.Channels.Length; ch++)
                    {
                        imageMirror.Channels[ch][target] = image.Channels[ch][r * width + c];
                    }
                }
            }
        }

        // For each pixel of the domain, the minimum or maximum over the mask centred on it,
        // counting only pixels of the domain. Pixels outside the domain are copied.
        private static HObject Rank(HObject image, HTuple maskWidth, HTuple maskHeight, HTuple maskShape, bool maximum)
        {
            int width = (int)maskWidth.D(0), height = (int)maskHeight.D(0);
            bool[] mask = Mask(width, height, maskShape);
            HObject result = image.Clone();
            for (int ch = 0; ch < image.Channels.Length; ch++)
            {
                byte[] source = image.Channels[ch];
                for (int r = 0; r < image.Height; r++)
                {
                    for (int c = 0; c < image.Width; c++)
                    {
                        if (!InDomain(image, r, c))
                        {
                            continue;
                        }
                        byte best = maximum ? byte.MinValue : byte.MaxValue;
                        for (int m = 0; m < mask.Length; m++)
                        {
                            int row = r + m / width - (height - 1) / 2, column = c + m % width - (width - 1) / 2;
                            if (mask[m] && InDomain(image, row, column))
                            {
                                byte value = source[row * image.Width + column];
                                best = maximum ? Math.Max(best, value) : Math.Min(best, value);
                            }
                        }
                        result.Channels[ch][r * image.Width + c] = best;
                    }
                }
            }
            return result;
        }

        // "rectangle" is the whole width x height mask, "rhombus" the diamond inscribed in it, and
        // "octagon" the rectangle with its corners cut, which holds the rhombus.
        private static bool[] Mask(int width, int height, HTuple maskShape)
        {
            string shape = maskShape.Length > 0 ? maskShape.Values[0] as string : null;
            double reach = shape == "rectangle" ? double.MaxValue : shape == "octagon" ? 1.5 : shape == "rhombus" ? 1 : -1;
            if (reach < 0)
            {
                throw new ArgumentException("mask shape not supported: " + shape);
            }
            bool[] mask = new bool[width * height];
            for (int m = 0; m < mask.Length; m++)
            {
                mask[m] = Part(m % width, width) + Part(m / width, height) <= reach;
            }
            return mask;
        }

        // How far offset lies from the middle of size cells, 1 at the outer cells.
        private static double Part(int offset, int size)
        {
            return size < 2 ? 0 : Math.Abs(offset - (size - 1) / 2.0) / ((size - 1) / 2.0);
        }

        // A share from 0 to 1 as a byte, rounded.
        private static byte ToByte(double share)
        {
            return (byte)Math.Round(share * 255);
        }

        private static bool Inside(HObject image, int row, int column)
        {
            return row >= 0 && row < image.Height && column >= 0 && column < image.Width;
        }

        private static bool InDomain(HObject image, int row, int column)
        {
            return Inside(image, row, column) && (image.Domain == null || image.Domain[row * image.Width + column]);
        }

        private static int Index(HObject image, HTuple row, HTuple column, int i)
        {
            int r = (int)row.D(i), c = (int)column.D(i);
            if (!Inside(image, r, c))
            {
                throw new ArgumentOutOfRangeException("row", "point outside the image: " + r + ", " + c);
            }
            return r * image.Width + c;
        }

        // A new image of the size and domain of like, with the given channels.
        private static HObject NewImage(HObject like, params byte[][] channels)
        {
            return new HObject
            {
                Width = like.Width,
                Height = like.Height,
                Channels = channels,
                Domain = like.Domain == null ? null : (bool[])like.Domain.Clone()
            };
        }
    }
}
