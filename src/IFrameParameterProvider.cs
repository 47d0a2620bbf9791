namespace torneTec.FlexRayMM.TrcFileGenerator.Internal
{
    using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
    using TorneTec.Hbc.Data;

    /// <summary>
    /// Provides frame relevant information.
    /// </summary>
    public interface IFrameParameterProvider
    {
        /// <summary>
        /// Gets the sending ECU of the HiL frame.
        /// </summary>
        IObjectBase SendingEcu { get; }

        /// <summary>
        /// Gets the frame triggering type.
        /// </summary>
        EFrameTriggeringType FrameTriggeringType { get; }

        /// <summary>
        /// Gets whether the frame is a NM frame.
        /// </summary>
        bool IsNM { get; }
    }
}
