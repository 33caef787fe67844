/*
 * Builds a 5x5 three-channel image, runs MELVANIA's channel extraction, grey morphology, rotation
 * and mirror operations on it, and prints and logs five fixed pixels of each result. Every call
 * writes the shared result variable, which Report reads straight after, so each line shows its own
 * call's output. Report reads only the first channel, so three-channel results show their red
 * plane.
 */
using System;
using System.IO;
using HalconDotNet;
using MELVANIA;
using MyTool;

namespace Example
{
    // Runs each operation of MELVANIA on a small colour image, prints what it returns and a few
    // pixels, and logs each result with MyTool.
    class Program
    {
        // The pixels printed: (0, 0), (2, 1), (2, 2), (4, 0) and (4, 4).
        static readonly HTuple Rows = new HTuple(0, 2, 2, 4, 4), Columns = new HTuple(0, 1, 2, 0, 4);
        static readonly Tools tools = new Tools();
        static readonly string logPath = Path.Combine(tools.GetDirectory(), "Log", "Example.csv");

        static void Main()
        {
            // A 5x5 image of (200, 100, 50), black at (0, 0) and white at (2, 2).
            HObject image, result;
            HOperatorSet.Compose3(Channel(200), Channel(100), Channel(50), out image);

            LorvaraChannelExtractionOp channels = new LorvaraChannelExtractionOp();
            for (int channel = 0; channel < 4; channel++)
            {
                // C# evaluates arguments left to right, so result is read only after the
                // extraction has set it. Channels 0 to 2 give red, green and blue, and 3 the gray
                // image, as the tests check.
                Report("ChannelExRGB " + channel, channels.ChannelExRGB(image, channel, out result), result);
            }
            for (int channel = 0; channel < 3; channel++)
            {
                Report("ChannelExHSL " + channel, channels.ChannelExHSL(image, channel, out result), result);
            }
            Report("ChannelExHSV", channels.ChannelExHSV(image, out result), result);
            Report("ChannelExHSI", channels.ChannelExHSI(image, out result), result);

            HObject gray;
            // The gray image is 124 at most pixels, round(0.299*200 + 0.587*100 + 0.114*50), 0 at
            // (0, 0) and 255 at (2, 2). Its return value is not needed here.
            channels.ChannelExRGB(image, 3, out gray);
            LorvaraMorphologicalOp morphology = new LorvaraMorphologicalOp();
            // An empty ROI tuple works on the whole image. With a 3x3 rectangle the 255 spreads to
            // (2, 1), and (0, 0) takes the 124 of its neighbours.
            morphology.grayDilationShape(new HTuple(), gray, out result, 3, 3, 0);
            Report("grayDilationShape 3x3", null, result);
            // Rows 1 to 3, columns 2 to 4: (2, 1) lies outside and keeps its value.
            morphology.grayDilationShape(new HTuple(1, 3, 2, 0, 0, 0), gray, out result, 3, 3, 0);
            Report("grayDilationShape 3x3 in ROI", null, result);

            LorvaraRotateMirror rotateMirror = new LorvaraRotateMirror();
            // A counterclockwise quarter turn carries the black pixel at (0, 0) to (4, 0).
            Report("RotateFun 90", rotateMirror.RotateFun(image, out result, 90), result);
            for (int model = 0; model < 4; model++)
            {
                // Models 0 to 3 mirror left to right, upside down, across the diagonal, and both
                // ways, as the tests check.
                Report("MirrorFun " + model, rotateMirror.MirrorFun(image, out result, model), result);
            }

            int refused = channels.ChannelExRGB(gray, 0, out result);
            Console.WriteLine("ChannelExRGB on a one-channel image returned " + refused);
            tools.ErrorLog("ChannelExRGB on a one-channel image returned " + refused);

            Console.WriteLine("log: " + logPath);
            Console.WriteLine("error log: " + Path.Combine(Directory.GetCurrentDirectory(), "Log", "LorvaraRotateErrorLog.csv"));
        }

        // One 5x5 channel of value, 0 at (0, 0) and 255 at (2, 2).
        static HObject Channel(int value)
        {
            HObject channel;
            HOperatorSet.GenImageConst(out channel, "byte", 5, 5);
            double[] rows = new double[25], columns = new double[25], values = new double[25];
            for (int i = 0; i < 25; i++)
            {
                // Index i runs row by row: i = 12 is row 2, column 2, the white pixel.
                rows[i] = i / 5;
                columns[i] = i % 5;
                values[i] = i == 0 ? 0 : i == 12 ? 255 : value;
            }
            HOperatorSet.SetGrayval(channel, new HTuple(rows), new HTuple(columns), new HTuple(values));
            return channel;
        }

        // returned is null for an operation that returns nothing.
        static void Report(string name, int? returned, HObject result)
        {
            HTuple values;
            HOperatorSet.GetGrayval(result, Rows, Columns, out values);
            string pixels = "";
            for (int i = 0; i < values.Length; i++)
            {
                // Each value gets a leading comma so the record can append it to the CSV line.
                // Substring(1) then drops the first comma for the console.
                pixels += "," + (int)values[i];
            }
            Console.WriteLine(name + ": " + (returned.HasValue ? "returned " + returned + ", " : "") + "pixels " + pixels.Substring(1));
            // A null returned prints as nothing, which leaves the second CSV field empty. The last
            // argument names the columns.
            tools.Log(logPath, name + "," + returned + pixels, "operation,returned,(0 0),(2 1),(2 2),(4 0),(4 4)");
        }
    }
}
