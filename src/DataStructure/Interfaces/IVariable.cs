using System.Collections.Generic;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure.Interfaces
{
	/// <summary>
	/// Variables carry their own named parameters, separate from the enclosing group's.
	/// </summary>
	internal interface IVariable : IGroupElement
	{
		string Name { get; }
		ICollection<IParameter> Parameters { get; }
	}
}
