/*
 * Internal enum of four states, numbered explicitly from zero to three.
 */
namespace Microsoft.Xml.XMLGen
{
	internal enum AddSubtractState
	{
		StartPlusInc = 0,
		StartMinusInc = 1,
		MaxMinusInc = 2,
		MinPlusInc = 3
	}
}
