/*
 * A variable element whose name and parameters are read-only here, with flags and description set
 * through methods.
 */
using System.Collections.Generic;

namespace torneTec.FlexRayMM.TrcFileGenerator.Interfaces
{
	public interface IVariable : ITrcElement
	{
		string Name { get; }
		ICollection<ITrcParameter> Parameters { get; }
		void SetFlags(ETrcFlag trcFlags);
		void SetDescription(string description);
	}
}
