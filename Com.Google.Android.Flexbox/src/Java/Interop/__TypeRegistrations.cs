/*
 * Registers package mappings with TypeManager and resolves Java type names to .NET types.
 */
namespace Java.Interop;

class __TypeRegistrations {
	public static void RegisterPackages ()
	{
		// Both arrays are empty, so no packages are registered.
		TypeManager.RegisterPackages (new string[0], new global::System.Converter<string, global::System.Type> [0]);
	}

	[global::System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessage ("Trimming", "IL2057")]
	static global::System.Type Lookup (string[] mappings, string javaType)
	{
		var type = TypeManager.LookupTypeMapping (mappings, javaType);

		// Unmapped names return null without calling Type.GetType.
		if (type is null) {
			return null;
		}
		return global::System.Type.GetType (type);
	}
}
