using System;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure.Interfaces
{
	/// <summary>
	/// Values are distinct bits, so flags combine; None means no display flag set.
	/// </summary>
	[Flags]
	internal enum ETrcFlag
	{
		None = 0,
		COLLAPSED = 1,
		READONLY = 2,
		OUTPUT = 4
	}
}
