/*
 * Names four modes for loading settings from XML.
 */
namespace Cylarel.Chart.CF.Layout
{
	public enum XmlLoadMode
	{
		Overload,
		Override,
		OverrideAttributes,
		SetDefaults
	}
}
