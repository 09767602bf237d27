using System;
using System.Collections.Generic;

namespace MeasurerViewer.Classes
{
    /// <summary>
    /// Base type for one parsed line; MeasuringAuto and MeasuringCooperative derive from it.
    /// </summary>
    public class Measuring
    {
    }

    // Строка автоматического измерения: время и напряжения трёх фаз
    public class MeasuringAuto : Measuring
    {
        public DateTime Time;
        public List<float> U = new List<float>();
    }

    // Строка совместного измерения: номер точки, время и напряжения трёх фаз
    public class MeasuringCooperative : Measuring
    {
        public int Number;
        public DateTime Time;
        public List<float> U = new List<float>();
    }
}
