/*
 * A named parameter whose value is held as a string.
 */
namespace torneTec.FlexRayMM.TrcFileGenerator.Interfaces
{
	public interface ITrcParameter
	{
		string Name { get; }
		string Value { get; }
	}
}
