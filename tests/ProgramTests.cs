/*
 * These xUnit tests call Program.Main in-process and capture what it writes to the console. They
 * compare the exit code and the printed lines with expected text. The inputs are sample files
 * copied next to the test assembly, plus temporary folders that each test builds for malformed
 * input.
 */
using System;
using System.Globalization;
using System.IO;
using Xunit;

namespace MeasurerViewer.Tests
{
    // Every test swaps Console.Out, so they stay in one class and run one at a time.
    public class ProgramTests
    {
        /// <summary>
        /// The sample .INF and .TXT files are looked up under the test output directory, not the
        /// source tree.
        /// </summary>
        private static readonly string Samples = Path.Combine(AppContext.BaseDirectory, "samples");

        private static (int code, string[] lines) Run(params string[] args)
        {
            // Setting the invariant culture makes the U values print with '.' as the decimal
            // separator, as the expected strings need. The culture is never set back, so it stays
            // in effect for the rest of the thread.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                int code = Program.Main(args);
                // Splitting on Environment.NewLine matches the terminator that WriteLine uses.
                // RemoveEmptyEntries drops the empty piece after the final newline.
                return (code, output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
            }
            finally
            {
                // The console is restored in finally, so a Main that throws does not leave later
                // output going into the StringWriter.
                Console.SetOut(console);
            }
        }

        private static string TempFolder(params (string name, string text)[] files)
        {
            // Each call creates a fresh uniquely named folder, so tests never share files. The
            // folders are not deleted afterwards.
            string folder = Directory.CreateTempSubdirectory("measurer").FullName;
            foreach (var file in files)
            {
                File.WriteAllText(Path.Combine(folder, file.name), file.text);
            }
            return folder;
        }

        [Fact]
        public void List_PrintsEveryHeaderOfBothKinds()
        {
            var (code, lines) = Run("list", Samples);

            Assert.Equal(0, code);
            // There must be exactly two auto lines and one cooperative line. The auto lines are
            // checked with Contains because their order is not fixed, and the cooperative line is
            // checked at index 2 because List prints it last.
            Assert.Equal(3, lines.Length);
            Assert.Contains("AUTO0001 2026-11-02 08:30:00 Day=3 Ch=2 Faze=1 Limit=10 SubMode=0 Interval=60 Un=230.5", lines);
            Assert.Contains("AUTO0002 2026-11-05 07:00:00 Day=1 Ch=1 Faze=3 Limit=5 SubMode=1 Interval=600 Un=220", lines);
            Assert.Equal("SOVM0001 2026-11-03 09:00:00 Faze=3 Limit=10 PointCount=3 Un=220 Times=09:10:00 09:20:00 09:30:00", lines[2]);
        }

        [Fact]
        public void Auto_PrintsHeaderThenReadings()
        {
            var (code, lines) = Run("auto", Path.Combine(Samples, "AUTO0001.INF"), Path.Combine(Samples, "AUTO0001.TXT"));

            Assert.Equal(0, code);
            // Comparing whole arrays checks count and order together: the header comes first, then
            // the readings in file order.
            Assert.Equal(new[]
            {
                "AUTO0001 2026-11-02 08:30:00 Day=3 Ch=2 Faze=1 Limit=10 SubMode=0 Interval=60 Un=230.5",
                "2026-11-02 08:30:00 231.2 229.8 230.1",
                "2026-11-02 08:31:00 232 -1 230.4",
                "2026-11-02 08:32:00 230.9 229.5 229.9"
            }, lines);
        }

        // The header line also shows that Times leaves out the start time 09:00:00.
        [Fact]
        public void Coop_PrintsHeaderThenReadings()
        {
            var (code, lines) = Run("coop", Path.Combine(Samples, "SOVM0001.INF"), Path.Combine(Samples, "SOVM0001.TXT"));

            Assert.Equal(0, code);
            Assert.Equal(new[]
            {
                "SOVM0001 2026-11-03 09:00:00 Faze=3 Limit=10 PointCount=3 Un=220 Times=09:10:00 09:20:00 09:30:00",
                "1 09:10:00 221.3 219.7 220.2",
                "2 09:20:00 220.8 219.9 220.5",
                "3 09:30:00 221 220.1 219.6"
            }, lines);
        }

        [Fact]
        public void BrokenHeader_IsLeftOutOfListAndStopsAuto()
        {
            // The broken header has a non-numeric Day and none of the other fields, next to a
            // valid header in the same folder.
            string folder = TempFolder(
                ("AUTO0001.INF", File.ReadAllText(Path.Combine(Samples, "AUTO0001.INF"))),
                ("AUTO0009.INF", "Date=2026-11-02\r\nTime=08:30:00\r\nDay=x\r\n"));
            string broken = Path.Combine(folder, "AUTO0009.INF");

            var (listCode, listLines) = Run("list", folder);
            Assert.Equal(0, listCode);
            Assert.Contains(listLines, line => line.StartsWith("AUTO0001 "));
            // The list still succeeds and only the unreadable header is missing from it.
            Assert.DoesNotContain(listLines, line => line.StartsWith("AUTO0009 "));

            var (autoCode, autoLines) = Run("auto", broken, Path.Combine(Samples, "AUTO0001.TXT"));
            Assert.Equal(1, autoCode);
            // Only the last line is checked, because the failure message is the final output.
            Assert.Equal($"Cannot read header {broken}", autoLines[autoLines.Length - 1]);
        }

        [Fact]
        public void Readings_ShortLineSkippedAndDashReadAsMinusOne()
        {
            // After the column line there is a row with a single voltage, then a row whose first
            // and last voltages are dashes.
            string folder = TempFolder(("AUTO0001.TXT",
                "Date;Time;UA;UB;UC\r\n2026-11-02;08:30:00;231.2\r\n2026-11-02;08:31:00;-;229.8;-\r\n"));

            var (code, lines) = Run("auto", Path.Combine(Samples, "AUTO0001.INF"), Path.Combine(folder, "AUTO0001.TXT"));

            Assert.Equal(0, code);
            // Assert.Single requires exactly one line besides the header, so the short row must be
            // skipped, and the dashes must come out as -1.
            Assert.Equal("2026-11-02 08:31:00 -1 229.8 -1", Assert.Single(lines, line => !line.StartsWith("AUTO0001 ")));
        }
    }
}
