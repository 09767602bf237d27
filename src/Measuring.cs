namespace MeasurerViewer.Classes
{
    /// <summary>
    /// Base type for one parsed line; MeasuringAuto and MeasuringCooperative derive from it.
    /// </summary>
    public class Measuring
    {
    }
}
