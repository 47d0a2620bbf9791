namespace torneTec.FlexRayMM.TrcFileGenerator.Internal
{
    /// <summary>
    /// Delegate method to append one line.
    /// </summary>
    /// <param name="line">Line which should be appended.</param>
    internal delegate void AppendLine(string line);
}
