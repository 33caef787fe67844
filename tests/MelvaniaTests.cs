/*
 * Checks MELVANIA's channel extraction, grey morphology, rotation and mirroring on tiny byte
 * images built with HOperatorSet. Gray, Pixel and Spots write pixel values row by row through
 * SetGrayval, and Values reads them back in the same order, so the expected arrays read like the
 * image laid out row by row. Channels reports 0 for an object with no channels, which is how
 * refused results are recognised.
 */
using System;
using System.Linq;
using HalconDotNet;
using MELVANIA;
using Xunit;

namespace Tests
{
    public class MelvaniaTests
    {
        // A one-channel byte image of width x height with the given values, row by row.
        private static HObject Gray(int width, int height, params int[] values)
        {
            HObject image;
            HOperatorSet.GenImageConst(out image, "byte", width, height);
            // SetGrayval reads one value for each coordinate, so values must number at least width
            // x height.
            HOperatorSet.SetGrayval(image, Rows(width, height), Columns(width, height), new HTuple(values.Select(v => (double)v).ToArray()));
            return image;
        }

        private static HObject Pixel(int red, int green, int blue)
        {
            HObject image;
            HOperatorSet.Compose3(Gray(1, 1, red), Gray(1, 1, green), Gray(1, 1, blue), out image);
            return image;
        }

        // A square image, all 5, with value at each (row, column) of spots.
        private static HObject Spots(int size, int value, params int[][] spots)
        {
            // Each spot is { row, column } in a row-by-row array of size x size.
            int[] values = Enumerable.Repeat(5, size * size).ToArray();
            foreach (int[] spot in spots)
            {
                values[spot[0] * size + spot[1]] = value;
            }
            return Gray(size, size, values);
        }

        private static HTuple Rows(int width, int height)
        {
            // This is the row of index i in a row-by-row layout. With width 3, i = 4 is row 1,
            // column 1.
            return new HTuple(Enumerable.Range(0, width * height).Select(i => (double)(i / width)).ToArray());
        }

        private static HTuple Columns(int width, int height)
        {
            return new HTuple(Enumerable.Range(0, width * height).Select(i => (double)(i % width)).ToArray());
        }

        private static int[] Values(HObject image, int width, int height)
        {
            HTuple values;
            HOperatorSet.GetGrayval(image, Rows(width, height), Columns(width, height), out values);
            return Enumerable.Range(0, values.Length).Select(i => (int)values[i]).ToArray();
        }

        private static int Channels(HObject image)
        {
            HTuple count;
            HOperatorSet.CountChannels(image, out count);
            // An object with no channels yields an empty tuple, counted here as 0.
            return count.Length == 0 ? 0 : count.I;
        }

        [Fact]
        public void RgbGivesEachChannelGrayOrACopy()
        {
            LorvaraChannelExtractionOp op = new LorvaraChannelExtractionOp();
            // Channel 3 is the gray value: 0.299*200 + 0.587*100 + 0.114*50 = 124.2, rounded to
            // 124.
            int[] expected = { 200, 100, 50, 124 };
            HObject result;
            for (int channel = 0; channel < 4; channel++)
            {
                Assert.Equal(0, op.ChannelExRGB(Pixel(200, 100, 50), channel, out result));
                Assert.Equal(1, Channels(result));
                Assert.Equal(expected[channel], Values(result, 1, 1)[0]);
            }
            // A channel outside 0..3 still returns 0 and gives a three-channel copy.
            Assert.Equal(0, op.ChannelExRGB(Pixel(200, 100, 50), 9, out result));
            Assert.Equal(3, Channels(result));
        }

        [Fact]
        public void HslGivesHueLightnessSaturationOrACopy()
        {
            LorvaraChannelExtractionOp op = new LorvaraChannelExtractionOp();
            // Hue 20 degrees of a full turn of 255, lightness (200 + 50) / 2, saturation 150 / 250.
            int[] expected = { 14, 125, 153 };
            HObject result;
            // Worked numbers: 20 of 360 degrees is 14.2 of 255, rounded to 14, and 0.6 * 255 is
            // 153.
            for (int channel = 0; channel < 3; channel++)
            {
                Assert.Equal(0, op.ChannelExHSL(Pixel(200, 100, 50), channel, out result));
                Assert.Equal(expected[channel], Values(result, 1, 1)[0]);
            }
            Assert.Equal(0, op.ChannelExHSL(Pixel(200, 100, 50), 3, out result));
            Assert.Equal(3, Channels(result));
        }

        [Fact]
        public void HsvGivesValueAndHsiIntensity()
        {
            LorvaraChannelExtractionOp op = new LorvaraChannelExtractionOp();
            HObject result;
            Assert.Equal(0, op.ChannelExHSV(Pixel(200, 100, 50), out result));
            // Value is the largest channel, 200. Intensity is (200 + 100 + 50) / 3 = 116.7,
            // rounded to 117.
            Assert.Equal(200, Values(result, 1, 1)[0]);
            Assert.Equal(0, op.ChannelExHSI(Pixel(200, 100, 50), out result));
            Assert.Equal(117, Values(result, 1, 1)[0]);
        }

        [Fact]
        public void ExtractorsRefuseAOneChannelImage()
        {
            LorvaraChannelExtractionOp op = new LorvaraChannelExtractionOp();
            HObject gray = Gray(1, 1, 7);
            HObject[] results = new HObject[4];
            Assert.Equal(-1, op.ChannelExRGB(gray, 0, out results[0]));
            Assert.Equal(-1, op.ChannelExHSL(gray, 0, out results[1]));
            Assert.Equal(-1, op.ChannelExHSV(gray, out results[2]));
            Assert.Equal(-1, op.ChannelExHSI(gray, out results[3]));
            // Every refused call leaves a result with no channels, not a copy of the input.
            Assert.All(results, result => Assert.Equal(0, Channels(result)));
        }

        // On a 9x9 image of 5s with a 0 at (2, 2) and a 9 at (6, 6), and a 3x3 rectangle: the
        // number of 0s and of 9s after each operation, and the input stays as it was. An ROI of
        // another type than 1 works on the whole image too.
        [Theory]
        [InlineData(0)]
        [InlineData(2)]
        public void MorphologyWorksOnTheWholeImage(int roiType)
        {
            LorvaraMorphologicalOp op = new LorvaraMorphologicalOp();
            // An empty tuple and a type-2 ROI both expect the same whole-image counts.
            HTuple roi = roiType == 0 ? new HTuple() : new HTuple(roiType, 4, 4, 2, 2, 0);
            HObject image = Spots(9, 9, new[] { 6, 6 });
            HOperatorSet.SetGrayval(image, 2, 2, 0);
            int[] before = Values(image, 9, 9);
            HObject result;
            Func<HObject, int, int> count = (img, value) => Values(img, 9, 9).Count(v => v == value);

            // Erosion spreads the 0 over its 3x3 neighbourhood, 9 pixels, and removes the lone 9.
            // Dilation does the reverse.
            op.grayErosionShape(roi, image, out result, 3, 3, 0);
            Assert.Equal(new[] { 9, 0 }, new[] { count(result, 0), count(result, 9) });
            op.grayDilationShape(roi, image, out result, 3, 3, 0);
            Assert.Equal(new[] { 0, 9 }, new[] { count(result, 0), count(result, 9) });
            // Opening erodes and then dilates, so the 3x3 block of 0 shrinks back to the single 0
            // at (2, 2) and the 9 stays gone. Closing does the same for the 9.
            op.grayOpeningShape(roi, image, out result, 3, 3, 0);
            Assert.Equal(new[] { 1, 0 }, new[] { count(result, 0), count(result, 9) });
            op.grayClosingShape(roi, image, out result, 3, 3, 0);
            Assert.Equal(new[] { 0, 1 }, new[] { count(result, 0), count(result, 9) });
            // Without a type-1 ROI, the input must come out unchanged.
            Assert.Equal(before, Values(image, 9, 9));
        }

        [Fact]
        public void MaskShapeAndIterationsSetTheReach()
        {
            LorvaraMorphologicalOp op = new LorvaraMorphologicalOp();
            HObject result;
            // A 5x5 rectangle holds 25 pixels, the octagon 21 (corners cut), the rhombus 13.
            int[] expected = { 25, 21, 13 };
            for (int shape = 0; shape < 3; shape++)
            {
                op.grayDilationShape(new HTuple(), Spots(9, 9, new[] { 4, 4 }), out result, 5, 5, shape);
                // Dilating one 9 with a symmetric mask stamps the mask onto the image, so the
                // count of 9s equals the mask size. Shapes 0, 1 and 2 are the rectangle, octagon
                // and rhombus.
                Assert.Equal(expected[shape], Values(result, 9, 9).Count(v => v == 9));
            }
            // The extra argument gives two 3x3 passes, which reach two pixels each way: 5x5 = 25.
            op.grayDilationShape(new HTuple(), Spots(9, 9, new[] { 4, 4 }), out result, 3, 3, 0, 2);
            Assert.Equal(25, Values(result, 9, 9).Count(v => v == 9));
            // Shape 3 is none of the three and must throw.
            Assert.ThrowsAny<Exception>(() => op.grayDilationShape(new HTuple(), Spots(9, 9), out result, 3, 3, 3));
        }

        [Fact]
        public void MorphologyInARotatedRectangleChangesOnlyItsPixelsInTheInputToo()
        {
            LorvaraMorphologicalOp op = new LorvaraMorphologicalOp();
            // Width 6 and height 2 turned by 90 degrees about (10, 10): rows 6 to 14, columns 8 to 12.
            HTuple roi = new HTuple(1, 10, 10, 6, 2, Math.PI / 2);
            HObject image = Spots(20, 9, new[] { 13, 10 }, new[] { 10, 14 });
            HObject result;
            op.grayDilationShape(roi, image, out result, 3, 3, 0);
            int[] values = Values(result, 20, 20);
            // (14, 11) and (12, 9) lie inside the ROI and next to the 9 at (13, 10), so they
            // become 9.
            Assert.Equal(9, values[14 * 20 + 11]);
            Assert.Equal(9, values[12 * 20 + 9]);
            // (15, 10) lies below the ROI and (10, 13) to the right of it. (10, 13) neighbours the
            // 9 at (10, 14) yet keeps its 5.
            Assert.Equal(5, values[15 * 20 + 10]);
            Assert.Equal(5, values[10 * 20 + 13]);
            // After the call the input reads the same as the result, so work in this ROI also
            // changes the image passed in.
            Assert.Equal(values, Values(image, 20, 20));
        }

        [Fact]
        public void RotateTurnsCounterclockwise()
        {
            HObject result;
            // The 9 at row 1, column 2 ends at row 0, column 1: a quarter turn counterclockwise
            // moves the right edge to the top.
            Assert.Equal(0, new LorvaraRotateMirror().RotateFun(Gray(3, 3, 0, 0, 0, 0, 0, 9, 0, 0, 0), out result, 90));
            Assert.Equal(new[] { 0, 9, 0, 0, 0, 0, 0, 0, 0 }, Values(result, 3, 3));
        }

        [Theory]
        [InlineData(0, new[] { 3, 2, 1, 6, 5, 4, 9, 8, 7 })]
        [InlineData(1, new[] { 7, 8, 9, 4, 5, 6, 1, 2, 3 })]
        [InlineData(2, new[] { 1, 4, 7, 2, 5, 8, 3, 6, 9 })]
        [InlineData(3, new[] { 9, 8, 7, 6, 5, 4, 3, 2, 1 })]
        public void MirrorFollowsTheModel(int model, int[] expected)
        {
            // Model 0 mirrors left to right, 1 upside down, 2 across the main diagonal, and 3 both
            // ways, which is a half turn.
            HObject result;
            Assert.Equal(0, new LorvaraRotateMirror().MirrorFun(Gray(3, 3, 1, 2, 3, 4, 5, 6, 7, 8, 9), out result, model));
            Assert.Equal(expected, Values(result, 3, 3));
        }
    }
}
