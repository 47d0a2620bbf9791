using System.Collections.Generic;

namespace torneTec.FlexRayMM.TrcFileGenerator.Interfaces
{
	/// <summary>
	/// A group nests recursively through SubGroups and is itself an ITrcElement.
	/// </summary>
	public interface IGroup : ITrcElement
	{
		string Name { get; }
		ICollection<ITrcParameter> Parameters { get; }
		ICollection<IGroup> SubGroups { get; }
		ICollection<IVariable> Variables { get; }
		ICollection<ITrcElement> Children { get; }
		void AddChildElement(ITrcElement element);
	}
}
