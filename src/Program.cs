/*
 * Command-line viewer that reads measurement header files and reading files and prints them as
 * single-line text records. The first argument picks the mode. "list" prints every header found in
 * a folder. "auto" and "coop" each print one header followed by its readings. All dates and times
 * pass through Format, so their layout does not change with the current culture. The exit code is
 * 0 on success and 1 when the usage text is shown or a header cannot be read.
 */
using MeasurerViewer.Classes;
using System;
using System.Globalization;
using System.Linq;

namespace MeasurerViewer
{
    internal static class Program
    {
        private const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        private const string TimeFormat = "HH:mm:ss";

        public static int Main(string[] args)
        {
            // With no arguments the command is null, so no branch matches and the usage text is
            // printed.
            string command = args.Length > 0 ? args[0] : null;

            // Each branch checks the argument count as well as the name, so a known command with
            // too few arguments falls through to usage and returns 1; extra arguments are ignored.
            if (command == "list" && args.Length >= 2)
            {
                List(args[1]);
                return 0;
            }
            if (command == "auto" && args.Length >= 3)
            {
                return ShowAuto(args[1], args[2]);
            }
            if (command == "coop" && args.Length >= 3)
            {
                return ShowCoop(args[1], args[2]);
            }

            Console.WriteLine("Usage: MeasurerViewer list <folder>");
            Console.WriteLine("       MeasurerViewer auto <AUTO….INF file> <readings file>");
            Console.WriteLine("       MeasurerViewer coop <SOVM….INF file> <readings file>");
            return 1;
        }

        /// <summary>
        /// List has no failure path and always leads to exit code 0. All auto headers are printed
        /// before any cooperative header, so output is grouped by kind, and the tests rely on the
        /// cooperative line coming last.
        /// </summary>
        private static void List(string folder)
        {
            var headerReader = new HeaderReader();

            foreach (HeaderAuto header in headerReader.ReadAutoHeaders(folder))
            {
                Console.WriteLine(FormatAutoHeader(header));
            }
            foreach (HeaderCooperative header in headerReader.ReadCooperativeHeaders(folder))
            {
                Console.WriteLine(FormatCoopHeader(header));
            }
        }

        private static int ShowAuto(string headerPath, string readingsPath)
        {
            HeaderAuto header = new HeaderReader().GetAutoHeaderUsingPath(headerPath);
            // A null header stops the command before the readings file is opened, so only the
            // message is printed and the exit code is 1.
            if (header == null)
            {
                Console.WriteLine($"Cannot read header {headerPath}");
                return 1;
            }
            Console.WriteLine(FormatAutoHeader(header));

            foreach (MeasuringAuto measuring in new MeasuringReader().GetAutoMeasuringFromFile(readingsPath))
            {
                // The timestamp goes through Format with the full date and time. The U values use
                // their own default ToString, so they are not forced into the invariant culture.
                Console.WriteLine($"{Format(measuring.Time, DateTimeFormat)} {string.Join(" ", measuring.U)}");
            }
            return 0;
        }

        private static int ShowCoop(string headerPath, string readingsPath)
        {
            HeaderCooperative header = new HeaderReader().GetCoopHeaderUsingPath(headerPath);
            if (header == null)
            {
                Console.WriteLine($"Cannot read header {headerPath}");
                return 1;
            }
            Console.WriteLine(FormatCoopHeader(header));

            foreach (MeasuringCooperative measuring in new MeasuringReader().GetCoopMeasuringFromFile(readingsPath))
            {
                // Cooperative readings start with their Number and show the time of day only, with
                // no date part.
                Console.WriteLine($"{measuring.Number} {Format(measuring.Time, TimeFormat)} {string.Join(" ", measuring.U)}");
            }
            return 0;
        }

        private static string FormatAutoHeader(HeaderAuto header)
        {
            return $"{header.Name} {Format(header.StartDateTime, DateTimeFormat)} Day={header.Day} Ch={header.Ch} " +
                $"Faze={header.Faze} Limit={header.Limit} SubMode={header.SubMode} Interval={header.Interval} Un={header.Un}";
        }

        private static string FormatCoopHeader(HeaderCooperative header)
        {
            // Each measure time is shown as a time of day and the times are joined by spaces. An
            // empty MeasureTimes leaves nothing after "Times=".
            string times = string.Join(" ", header.MeasureTimes.Select(time => Format(time, TimeFormat)));
            return $"{header.Name} {Format(header.StartDateTime, DateTimeFormat)} Faze={header.Faze} Limit={header.Limit} " +
                $"PointCount={header.PointCount} Un={header.Un} Times={times}";
        }

        // The invariant culture keeps ':' and '-' in the output whatever the current culture's separators are.
        private static string Format(DateTime value, string format)
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
