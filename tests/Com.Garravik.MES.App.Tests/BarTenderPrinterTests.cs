/*
 * Tests that BarTenderPrinter.Print launches the given executable with the label path, and that
 * WriteFile and ReadFile handle overwrite, append and missing files. Print is checked through
 * BarTender.log, which is read from the test output folder after the call returns. Each test
 * instance gets its own temp directory, made in the constructor and deleted recursively in
 * Dispose.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace Com.Garravik.MES.App.Tests
{
    public class BarTenderPrinterTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "bartender-" + Guid.NewGuid().ToString("N"));

        public BarTenderPrinterTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void Print_StartsTheLabelProgramWithTheLabelFile()
        {
            string label = Path.Combine(_dir, "part.btw");
            BarTenderPrinter.WriteFile(label, "P-100", Encoding.UTF8, false);
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BarTender.exe");
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BarTender.log");
            // The old log is deleted first so that leftover text from an earlier run cannot
            // satisfy the assertion.
            File.Delete(log);

            BarTenderPrinter.Print(exe, label);

            // The expected text fixes both the label path and the switches Print adds after it,
            // "/p /x", in that order.
            Assert.Equal("label=" + label + " switches=/p /x", File.ReadAllText(log).Trim());
        }

        [Fact]
        public void WriteFile_AppendsLines_AndReadFileOfAMissingFileIsEmpty()
        {
            string file = Path.Combine(_dir, "data.txt");
            BarTenderPrinter.WriteFile(file, "one", Encoding.UTF8, false);
            BarTenderPrinter.WriteFile(file, "two", Encoding.UTF8, true);
            // Every WriteFile call ends its text with Environment.NewLine. With the append flag
            // set, "two" follows "one"; with it cleared, the file is replaced.
            Assert.Equal("one" + Environment.NewLine + "two" + Environment.NewLine, BarTenderPrinter.ReadFile(file, Encoding.UTF8));
            BarTenderPrinter.WriteFile(file, "three", Encoding.UTF8, false);
            Assert.Equal("three" + Environment.NewLine, BarTenderPrinter.ReadFile(file, Encoding.UTF8));

            Assert.Equal("", BarTenderPrinter.ReadFile(Path.Combine(_dir, "none.txt"), Encoding.UTF8));
        }
    }
}
