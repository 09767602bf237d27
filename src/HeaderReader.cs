/*
 * Reads the INF header files of automatic and cooperative measurements into HeaderAuto and
 * HeaderCooperative objects. A caller either scans a folder for files whose names start with AUTO
 * or SOVM, or reads one path. Both routes decode the file, pass the text to a parser delegate, and
 * then set Name from the file name. A file that fails to parse is reported on the console and
 * dropped, which gives a shorter list or a null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace MeasurerViewer.Classes
{
    internal class HeaderReader
    {
        private delegate Header ParseDelegate(string data);

        private List<Header> ReadHeaders(string folderPath, string headerType, ParseDelegate parseDelegate)
        {
            // The pattern is the prefix plus *.INF, so "AUTO" matches AUTO01.INF. A missing folder
            // throws here, outside any catch.
            string[] files = Directory.GetFiles(folderPath, $"{headerType}*.INF");
            List<Header> headers = new List<Header>();

            foreach (string file in files)
            {
                using (FileStream fstream = File.Open(file, FileMode.Open, FileAccess.Read))
                {
                    byte[] buffer = new byte[1024];
                    // A single Read of at most 1024 bytes, so text past that never reaches the
                    // parser.
                    fstream.Read(buffer, 0, buffer.Length);
                    string fileContent = Encoding.Default.GetString(buffer);

                    try {
                        var header = parseDelegate(fileContent);
                        // Name is set after parsing, so the parsers never see the path: AUTO01.INF
                        // gives AUTO01.
                        header.Name = Path.GetFileNameWithoutExtension(file);
                        headers.Add(header);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"Error: {ex.ToString()}");
                    }
                }
            }

            return headers;
        }

        private Header ReadHeaderUsingPath(string path, ParseDelegate parseDelegate)
        {
            // The file is opened outside the try, so a missing or locked file throws to the caller
            // instead of giving null.
            using (FileStream fstream = File.Open(path, FileMode.Open, FileAccess.Read))
            {
                byte[] buffer = new byte[1024];
                fstream.Read(buffer, 0, buffer.Length);
                string fileContent = Encoding.Default.GetString(buffer);

                try
                {
                    var header = parseDelegate(fileContent);
                    header.Name = Path.GetFileNameWithoutExtension(path);
                    return header;
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Error: {ex.ToString()}");
                }
                return null;
            }
        }

        public HeaderCooperative GetCoopHeaderUsingPath(string path)
        {
            // A failed parse returns null, which casts to null, so callers must check the result.
            return (HeaderCooperative)ReadHeaderUsingPath(path, ParseCooperativeHeader);
        }

        public HeaderAuto GetAutoHeaderUsingPath(string path)
        {
            return (HeaderAuto)ReadHeaderUsingPath(path, ParseAutoHeader);
        }

        public List<HeaderAuto> ReadAutoHeaders(string folderPath)
        {
            return ReadHeaders(folderPath, "AUTO", ParseAutoHeader).Cast<HeaderAuto>().ToList();
        }

        public List<HeaderCooperative> ReadCooperativeHeaders(string folderPath)
        {
            return ReadHeaders(folderPath, "SOVM", ParseCooperativeHeader).Cast<HeaderCooperative>().ToList();
        }
        private HeaderAuto ParseAutoHeader(string data)
        {
            // Splitting on '=' and '\r' with empty entries removed puts each key at an even index
            // and its value at the next odd index. Date (1) and time (3) are joined and read with
            // the current culture. Only Un uses the invariant culture, so it needs a dot as its
            // decimal separator. Too few fields throw, and the caller catches that.
            var lines = data.Split(new char[] { '=', '\r' }, StringSplitOptions.RemoveEmptyEntries);

            return new HeaderAuto
            {
                StartDateTime = Convert.ToDateTime(lines[1] + " " + lines[3]),
                Day = int.Parse(lines[5]),
                Ch = int.Parse(lines[7]),
                Faze = int.Parse(lines[9]),
                Limit = int.Parse(lines[11]),
                SubMode = int.Parse(lines[13]),
                Interval = int.Parse(lines[15]),
                Un = float.Parse(lines[17], System.Globalization.CultureInfo.InvariantCulture)
            };
        }

        private HeaderCooperative ParseCooperativeHeader(string data)
        {
            var lines = data.Split(new char[] { '=', '\r' }, StringSplitOptions.RemoveEmptyEntries);

            // The index order differs from the automatic layout: Un is at 9, before PointCount at
            // 11.
            var header = new HeaderCooperative
            {
                StartDateTime = Convert.ToDateTime(lines[1] + " " + lines[3]),
                Faze = int.Parse(lines[5]),
                Limit = int.Parse(lines[7]),
                Un = float.Parse(lines[9], System.Globalization.CultureInfo.InvariantCulture),
                PointCount = int.Parse(lines[11])
            };

            // Every hh:mm:ss substring in the raw text is collected. The loop starts at 1 and
            // skips the first match. ParseExact with only a time fills in the current date.
            var regex = new System.Text.RegularExpressions.Regex(@"\d{2}:\d{2}:\d{2}");
            var matches = regex.Matches(data);

            for (int i = 1; i < matches.Count; i++)
            {
                string match = matches[i].ToString();
                header.MeasureTimes.Add(DateTime.ParseExact(match, "HH:mm:ss", null));
            }

            return header;
        }
    }
}
