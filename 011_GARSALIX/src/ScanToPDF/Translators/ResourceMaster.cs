/*
 * Looks up UI strings in the assembly's embedded resources. LoadResourceManager replaces the
 * shared ResourceManager for a chosen language, and every later lookup formats the found string
 * with any arguments given.
 */
using System;
using System.Resources;
using System.Reflection;

namespace ScanToPDF.Translators
{
	public class ResourceMaster
	{
		private static readonly string defResourceStrings = "ScanToPDF.Resources.Strings";
		private static ResourceManager stringResources = new ResourceManager(defResourceStrings, Assembly.GetExecutingAssembly());

		public static void LoadResourceManager(Language language)
		{
			string resourcePath = defResourceStrings;
			// English keeps the base name, and other languages append their enum name; for
			// example, a member named Foo loads "ScanToPDF.Resources.Strings.Foo".
			if (language != Language.English) resourcePath += "." + language.ToString();
			stringResources = new ResourceManager(resourcePath, Assembly.GetExecutingAssembly());
		}
		
		private static string LoadResourceString(string key) 
		{
			string str = stringResources.GetString(key);
			// Resources store the two characters backslash and n, which become real line breaks
			// here. A missing key gives null.
			if (str != null) str = str.Replace("\\n", "\n");
			return str;
		}

		/// <summary>
		/// Uses String.Format's arguments order.
		///     1st arg - resource key, 2nd arg - args[0] 
		/// </summary>
		public static string StaticResourceString(string key, params object[] args)
		{
			string resourceString = LoadResourceString(key);
			// Formatting is skipped when no arguments are passed, so text containing braces comes
			// back unchanged.
			if (args != null && args.Length >= 1) resourceString = String.Format(resourceString, args);
			return resourceString;
		}
	}
}
