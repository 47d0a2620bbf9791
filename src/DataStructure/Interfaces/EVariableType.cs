namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure.Interfaces
{
	/// <summary>
	/// Member order is irregular, so numeric values matter: Int8 is 0, Float64 is 9.
	/// </summary>
	internal enum EVariableType
	{
		Int8 = 0,
		Int16,
		UInt8,
		Int32,
		Int64,
		UInt16,
		UInt32,
		UInt64,
		Float32,
		Float64,
	}
}
