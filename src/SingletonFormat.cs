namespace i2.Notebook.NuGraph.Extensions
{
    /// <summary>
    /// An enumeration of singleton formatting options.
    /// </summary>
    public enum SingletonFormat
    {
        /// <summary>
        /// Format options for singleton items.
        /// </summary>
        Standard,
        Border,
        Baseline
    }
}
