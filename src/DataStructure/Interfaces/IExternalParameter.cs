using System;

namespace torneTec.FlexRayMM.TrcFileGenerator.Interfaces
{
	/// <summary>
	/// A value that an element carries for other generators; it is not written to the TRC file.
	/// </summary>
	public interface IExternalParameter
	{
		string Id { get; }
		Type Type { get; }
		object Value { get; }
	}
}
