namespace NR_Busy
{
    /// <summary>
    /// How busyController lays out its parts: around a circle, along a line, or stacked upwards in a column.
    /// </summary>
    public enum indicatorType
    {
        circle,
        line,
        upDownLine
    }
}
