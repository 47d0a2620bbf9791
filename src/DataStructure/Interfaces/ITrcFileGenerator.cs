using System.Collections.Generic;

namespace torneTec.FlexRayMM.TrcFileGenerator.Interfaces
{
	/// <summary>
	/// Gives other generators the TRC trees of the last run.
	/// </summary>
	public interface ITrcFileGenerator
	{
		ICollection<ITrcDataStructure> GetDataStructures();
	}
}
