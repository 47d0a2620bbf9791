// Stand-in of the host: the interface of one generator setting, as the generator and the host use it.
namespace torneTec.FlexRayMM.AbstractGenerator.Interfaces
{
    using System;

    /// <summary>
    /// One named setting of a generator.
    /// </summary>
    public interface IGeneratorParameter
    {
        /// <summary>
        /// The name of the setting; it is the key in the settings' parameter collection.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// The type every value of the setting has.
        /// </summary>
        Type Type { get; }

        /// <summary>
        /// The current value.
        /// </summary>
        object Value { get; set; }
    }
}
