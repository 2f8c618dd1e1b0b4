namespace ActTimeLine
{
    // The zoom of the time line: how long one bucket lasts.
    public enum Period
    {
        /// <summary>
        /// Program parses these names from the command line, so renaming one changes its input.
        /// </summary>
        Day,
        Week,
        Month,
        Quarter,
        Year
    }
}
