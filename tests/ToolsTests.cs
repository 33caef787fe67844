/*
 * xUnit tests for Tools covering directory creation, CSV logging with a header line and
 * timestamped rows, size-based file rotation, the error log's location and the program folder
 * lookup. xUnit builds a new instance for each test, so each one gets its own temporary folder,
 * and Dispose deletes it afterwards.
 */
using System;
using System.IO;
using System.Linq;
using MyTool;
using Xunit;

namespace Tests
{
    public class ToolsTests : IDisposable
    {
        /// <summary>
        /// The digit groups 4,2,2,2,2,2,3 are joined by underscores. This pattern starts every
        /// logged row and is inserted into the names of rotated files.
        /// </summary>
        private const string Stamp = @"\d{4}_\d{2}_\d{2}_\d{2}_\d{2}_\d{2}_\d{3}";

        private readonly Tools tools = new Tools();
        /// <summary>
        /// The "N" format gives a GUID with no hyphens, so each instance's folder name is unique.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ToolsTests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CreateAllDirectoryMakesTheParentOfAFileOrTheWholePath()
        {
            tools.CreateAllDirectory(Path.Combine(folder, "a", "b.csv"));
            Assert.True(Directory.Exists(Path.Combine(folder, "a")));
            // The path ending in b.csv gets only its parent made, while the one ending in d below
            // is made in full.
            Assert.False(Directory.Exists(Path.Combine(folder, "a", "b.csv")));
            tools.CreateAllDirectory(Path.Combine(folder, "c", "d"));
            Assert.True(Directory.Exists(Path.Combine(folder, "c", "d")));
            // Passes only if a null path returns without throwing.
            tools.CreateAllDirectory(null);
        }

        [Fact]
        public void LogWritesTheHeaderOnceThenALinePerCall()
        {
            string path = Path.Combine(folder, "sub", "a.csv");
            // The "sub" folder does not exist yet, so Log must create it.
            tools.Log(path, "1,2", "a,b");
            tools.Log(path, "3,4", "a,b");
            string[] lines = File.ReadAllLines(path);
            Assert.Equal(3, lines.Length);
            Assert.Equal("时间,a,b", lines[0]);
            Assert.Matches("^" + Stamp + ",1,2$", lines[1]);
            Assert.Matches("^" + Stamp + ",3,4$", lines[2]);
        }

        [Fact]
        public void LogRenamesAFilePastTwoMebibytesAndStartsANewOne()
        {
            string path = Path.Combine(folder, "big.csv");
            Directory.CreateDirectory(folder);
            // The 2 * 1024 * 1024 ASCII characters are one byte each in UTF-8, so the file is
            // already over the limit.
            File.WriteAllText(path, "时间,t\n" + new string('x', 2 * 1024 * 1024));
            tools.Log(path, "last", "t");
            Assert.False(File.Exists(path));
            string renamed = Directory.GetFiles(folder).Single();
            Assert.Matches("big_" + Stamp + @"\.csv$", renamed);
            // The last row is in the renamed file, so it was appended before the rename.
            Assert.EndsWith(",last", File.ReadAllLines(renamed).Last());
            tools.Log(path, "next", "t");
            Assert.Equal("时间,t", File.ReadAllLines(path)[0]);
            // The new file holds the header plus one row.
            Assert.Equal(2, File.ReadAllLines(path).Length);
        }

        [Fact]
        public void ErrorLogWritesUnderTheWorkingDirectory()
        {
            string before = Directory.GetCurrentDirectory();
            Directory.CreateDirectory(folder);
            // ErrorLog writes relative to the working directory. The finally block restores it
            // even if ErrorLog throws.
            Directory.SetCurrentDirectory(folder);
            try
            {
                tools.ErrorLog("hello");
            }
            finally
            {
                Directory.SetCurrentDirectory(before);
            }
            string[] lines = File.ReadAllLines(Path.Combine(folder, "Log", "LorvaraRotateErrorLog.csv"));
            Assert.Equal("时间,描述", lines[0]);
            Assert.Matches("^" + Stamp + ",hello$", lines[1]);
        }

        [Fact]
        public void GetDirectoryIsTheRunningProgramsFolder()
        {
            Assert.Equal(Path.GetDirectoryName(Path.GetFullPath(Environment.GetCommandLineArgs()[0])), tools.GetDirectory());
        }
    }
}
