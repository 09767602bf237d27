using System;
using System.Collections.Generic;

namespace MeasurerViewer.Classes
{
    // Общая часть заголовков: HeaderReader ставит имя файла без расширения
    public class Header
    {
        public string Name;
    }

    // Заголовок для автоматического файла измерения
    public class HeaderAuto : Header
    {
        public DateTime StartDateTime;
        public int Day;
        public int Ch;
        /// <summary>
        /// Phase number as read from the header file; the field keeps the file's spelling.
        /// </summary>
        public int Faze;
        public int Limit;
        public int SubMode;
        public int Interval;
        public float Un;
    }

    // Заголовок для файла совместного измерения
    public class HeaderCooperative : Header
    {
        public DateTime StartDateTime;
        public int Faze;
        public int Limit;
        public int PointCount;
        public float Un;
        /// <summary>
        /// Filled from the time stamps in the header text, skipping the first one.
        /// </summary>
        public List<DateTime> MeasureTimes = new List<DateTime>();
    }
}
