/*
 * Names the source language recorded in each exported Unit's Language attribute.
 */
namespace GenericUnits
{
	public enum UnitLanguage
	{
		PCBConfigurationLabel,
		HwConfig,
		BlackBox,
		STSource,
		ILSource,
		LDSource,
		FBDSource
	}
}
