/*
 * Reads semicolon-separated measurement files line by line into MeasuringAuto or
 * MeasuringCooperative rows. The shared loop skips the first line and hands each later line to a
 * row parser. A line whose parsing throws is logged to the console and dropped, so one bad row
 * does not stop the rest of the file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace MeasurerViewer.Classes
{
    public class MeasuringReader
    {
        private delegate Measuring ParseDelegate(string data);

        private List<Measuring> GetMeasuringFromFile(string path, ParseDelegate parseDelegate)
        {
            var measurings = new List<Measuring>();

            // Errors when opening the file are not caught and reach the caller.
            using (StreamReader reader = new StreamReader(path))
            {
                //Вводная строка не несет полезной информации
                reader.ReadLine();
                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine();
                    try
                    {
                        // A short line makes the parser return null; it is skipped, not added.
                        Measuring measuring = parseDelegate(line);
                        if (measuring != null) measurings.Add(measuring);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"Error: {ex.ToString()}");
                    }
                }
            }

            return measurings;
        }

        public List<MeasuringCooperative> GetCoopMeasuringFromFile(string path)
        {
            // The cast cannot fail, because ParseCoopMeasuring only ever returns
            // MeasuringCooperative or null, and nulls are never added.
            return GetMeasuringFromFile(path, ParseCoopMeasuring).Cast<MeasuringCooperative>().ToList();
        }

        public List<MeasuringAuto> GetAutoMeasuringFromFile(string path)
        {
            return GetMeasuringFromFile(path, ParseAutoMeasuring).Cast<MeasuringAuto>().ToList();
        }

        private Measuring ParseCoopMeasuring(string text)
        {
            // Fields are the point number, the time as HH:mm:ss, then three phase voltages with a
            // dot decimal. Removing empty entries shifts later fields left when one is blank, and
            // fields past the fifth are ignored.
            var data = text.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            if (data.Length < 5) return null;

            return new MeasuringCooperative
            {
                Number = Int32.Parse(data[0]),
                Time = DateTime.ParseExact(data[1], "HH:mm:ss", null),
                U = {
                     float.Parse(data[2], CultureInfo.InvariantCulture),
                     float.Parse(data[3], CultureInfo.InvariantCulture),
                     float.Parse(data[4], CultureInfo.InvariantCulture)
                    }
            };
        }

        public Measuring ParseAutoMeasuring(string text)
        {
            var data = text.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (data.Length < 5) return null;

            var measuring = new MeasuringAuto();
            // The first two fields, date and time, are joined and read with the current culture.
            measuring.Time = Convert.ToDateTime(data[0] + " " + data[1]);

            // RemoveEmptyEntries ensures each field has a first character. A field that starts
            // with '-' is stored as -1 instead of being parsed, so a dash placeholder or any
            // negative reading becomes -1. U always ends with three values in phase order.
            if (data[2][0] != '-') measuring.U.Add(float.Parse(data[2], CultureInfo.InvariantCulture)); else measuring.U.Add(-1);
            if (data[3][0] != '-') measuring.U.Add(float.Parse(data[3], CultureInfo.InvariantCulture)); else measuring.U.Add(-1);
            if (data[4][0] != '-') measuring.U.Add(float.Parse(data[4], CultureInfo.InvariantCulture)); else measuring.U.Add(-1);

            return measuring;
        }
    }
}
