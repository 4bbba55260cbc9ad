/*
 * Three internal enums list lookup errors, each starting at None = 0 and numbered implicitly after
 * that. The component enum has no CannotConnectToPackage, so its ChainLink is 4 rather than 5.
 */
namespace WelreRio.SqlServer.SSIS
{
	internal enum JavaScriptPropertyError
	{
		None = 0,
		CannotFindPackageConnection,
		CannotFindPackageConnectionById,
		CannotConnectToPackage,
		CannotFindLinkedTask,
		ChainLink
	}

	internal enum PowerShellPropertyError
	{
		None = 0,
		CannotFindPackageConnection,
		CannotFindPackageConnectionById,
		CannotConnectToPackage,
		CannotFindLinkedTask,
		ChainLink
	}

	internal enum JavaScriptComponentPropertyError
	{
		None = 0,
		CannotFindPackageConnection,
		CannotFindPackageConnectionById,
		CannotFindLinkedComponent,
		ChainLink
	}
}
