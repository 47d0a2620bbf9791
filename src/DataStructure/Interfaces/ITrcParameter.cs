namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure.Interfaces
{
	/// <summary>
	/// Value is held as text regardless of the parameter's meaning.
	/// </summary>
	internal interface IParameter
	{
		string Name { get; }
		string Value { get; }
	}
}
