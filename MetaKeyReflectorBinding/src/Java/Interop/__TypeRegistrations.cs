/*
 * Registers Java-to-managed type mappings for this binding, which here supplies no packages.
 */
namespace Java.Interop {
	internal class __TypeRegistrations {

		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (new string[] {  }, new global::System.Converter<string, global::System.Type>[] {  });
		}

		[global::System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessageAttribute ("Trimming", "IL2057", Justification = "https://github.com/dotnet/linker/issues/2843")]
		private static global::System.Type Lookup (string[] mappings, string javaType)
		{
			var type = TypeManager.LookupTypeMapping (mappings, javaType);
			// Returns null when no mapping names the Java type; otherwise it resolves the mapped
			// name to a Type.
			return type is null ? null : global::System.Type.GetType (type);
		}

	}
}
