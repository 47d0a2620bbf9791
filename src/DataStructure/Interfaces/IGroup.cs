using System.Collections.Generic;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure.Interfaces
{
	/// <summary>
	/// A group nests recursively through SubGroups and is itself an IGroupElement.
	/// </summary>
	internal interface IGroup : IGroupElement
	{
		string Name { get; }
		ICollection<IParameter> Parameters { get; }
		ICollection<IGroup> SubGroups { get; }
		ICollection<IVariable> Variables { get; }
	}
}
