/*
 * Names ten numeric value types, numbered 0 to 9 in declaration order, so UInt8 is 2 and Int32 is
 * 3.
 */
namespace torneTec.FlexRayMM.TrcFileGenerator.Interfaces
{
	public enum EVariableType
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

		// Other names the code uses for the same ten types.
		S8 = Int8,
		S16 = Int16,
		S32 = Int32,
		S64 = Int64,
		U8 = UInt8,
		U16 = UInt16,
		U32 = UInt32,
		U64 = UInt64,
		Single = Float32,
		Double = Float64,
		INT8 = Int8,
		INT16 = Int16,
		INT32 = Int32,
		UINT8 = UInt8,
		UINT16 = UInt16,
		UINT32 = UInt32,
		FLOAT32 = Float32,
		FLOAT64 = Float64,
		UB = UInt8,
		/// <summary>
		/// Equal to UInt8, so the value alone cannot mark an array.
		/// </summary>
		ARRAY_OF_UINT8 = UInt8,
		DSFTVarTypeUint8 = UInt8,
		DSFTVarTypeUint32 = UInt32,
	}
}
