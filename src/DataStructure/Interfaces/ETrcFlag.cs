/*
 * Bit flags, combined with bitwise OR; None and NONE both mean no bit set.
 */
using System;

namespace torneTec.FlexRayMM.TrcFileGenerator.Interfaces
{
	[Flags]
	public enum ETrcFlag
	{
		None = 0,
		COLLAPSED = 1,
		READONLY = 2,
		OUTPUT = 4,
		NONE = 0,
		Read = 8,
		ANALOG_INPUT = 16,
		Fixed = 32,
		Mapped = 64,
		OnlyTrcOnChange = 128,
		NoRecording = 256
	}
}
