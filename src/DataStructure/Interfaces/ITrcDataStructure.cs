namespace torneTec.FlexRayMM.TrcFileGenerator.Interfaces
{
	/// <summary>
	/// One TRC tree; Root is null until a file of this type has been generated.
	/// </summary>
	public interface ITrcDataStructure
	{
		ETrcDataStructureType Type { get; }
		IGroup Root { get; }
	}

	public enum ETrcDataStructureType
	{
		PDUBased,
		SignalBased
	}
}
