/*
 * Names the unit kind written to each exported Unit's Type attribute.
 */
namespace GenericUnits
{
	public enum UnitType
	{
		OtherType,
		UserDefinedType,
		DataStructureType,
		Program,
		TypeNotAttributed,
		Object,
		UserDefinedFunction,
		Library,
		UnknowLibrary
	}
}
