using System.Collections.Generic;

namespace torneTec.FlexRayMM.TrcFileGenerator.Interfaces
{
	/// <summary>
	/// Every element of a TRC tree: a group or a variable.
	/// </summary>
	public interface ITrcElement
	{
		string Name { get; }
		ITrcElement Parent { get; }
		ETrcElementType ElementType { get; }
		ICollection<IExternalParameter> ExternalParameters { get; }
	}
}
