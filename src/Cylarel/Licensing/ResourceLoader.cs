/*
 * Provides static helpers that locate streams and parse numbers. GetFileStream tries disk paths,
 * then the manifest resources of up to three assemblies through GetResourceStream, which matches
 * names using GetResourceName. The numeric helpers test a string against a current-culture pattern
 * and an en-US pattern before parsing. On failure they return a default value instead of throwing.
 */
using System;
using System.Reflection;
using System.IO;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Cylarel.Licensing
{
	public class ResourceLoader
	{
		protected ResourceLoader()
		{
		}

		/// <summary>
		/// Returns the first manifest name equal to resource or ending in "." plus resource.
		/// Example: "logo.png" matches "App.Images.logo.png". A null assembly or no match gives
		/// null.
		/// </summary>
		private static string GetResourceName(Assembly assembly, string resource)
		{
			if (assembly != null)
			{
				string[] rName = assembly.GetManifestResourceNames();
				foreach (string name in rName)
				{
					if ( name.Equals(resource) )
						return name;
					if ( name.EndsWith("."+resource) )
						return name;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null when no name matches; otherwise the caller owns the stream returned.
		/// </summary>
		public static Stream GetResourceStream(Assembly assembly, string resource)
		{
			Stream oRetValue = null;
			
			string sResouceName = GetResourceName(assembly, resource);
			if ( sResouceName != null )
				oRetValue = assembly.GetManifestResourceStream(sResouceName);

			return oRetValue;
		}

		/// <summary>
		/// Gets a stream to a file, either on disk or embedded as a resource.
		/// </summary>
		/// <param name="filename">The filename to open.</param>
		/// <param name="assembly">An assembly to search first for an embedded resource, or null.</param>
		/// <param name="throwExceptions">Whether to look for the file on disk before searching embedded resources.</param>
		public static Stream GetFileStream(string filename, Assembly assembly, bool throwExceptions)
		{
			Stream aoStream = null;
			
			if ( throwExceptions && File.Exists(filename) )
			{
				aoStream = File.OpenRead(filename);
			}
			else
			{
				string sFilename = filename;
				// Relative names are resolved against the directory of the calling assembly's
				// first module.
				if ( ! Path.IsPathRooted(filename) )
					sFilename = Path.GetDirectoryName( Assembly.GetCallingAssembly().GetModules()[0].FullyQualifiedName ) + Path.DirectorySeparatorChar + filename;
				
				if ( throwExceptions && File.Exists(sFilename) )
				{
					aoStream = File.OpenRead(sFilename);
				}
				else
				{
					// Converts the path to resource-name form. Example: with a backslash
					// separator, "Images\my logo.png" becomes "Images.my_logo.png".
					filename = filename.Replace(Path.DirectorySeparatorChar,'.').Replace(Path.AltDirectorySeparatorChar,'.').Replace(' ','_');
					
					if ( assembly != null )
					{
						aoStream = ResourceLoader.GetResourceStream(assembly,filename);
					}
					
					if ( aoStream == null )
					{
						// GetCallingAssembly here returns the caller of GetFileStream; the
						// executing assembly is searched last.
						aoStream = ResourceLoader.GetResourceStream(Assembly.GetCallingAssembly(), filename);
					}
				
					if ( aoStream == null )
					{
						aoStream = ResourceLoader.GetResourceStream(Assembly.GetExecutingAssembly(),filename);
					}
				}
			}
			
			return aoStream;
		}

		/// <summary>
		/// Both patterns are built once, when the type is loaded: digits, then optionally one
		/// separator followed by more digits. They allow no sign, so "-5" fails, and a later
		/// culture change is not picked up.
		/// </summary>
		public static readonly Regex NumericTemplate = new Regex( @"^\d+(" + Regex.Escape(NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator) + @"\d+)?$");
		public static readonly Regex USNumericTemplate = new Regex( @"^\d+(" + Regex.Escape((new CultureInfo("en-US")).NumberFormat.CurrencyDecimalSeparator) + @"\d+)?$");
		
		public static bool IsNumeric(string str)
		{
			bool lbRetValue = IsNumeric(str,NumericTemplate);
			
			if ( !lbRetValue )
				lbRetValue = IsNumeric(str,USNumericTemplate);
			
			return lbRetValue;
		}
		
		/// <summary>
		/// Null, empty or whitespace-only input gives false, and any exception from matching also
		/// gives false.
		/// </summary>
		public static bool IsNumeric(string str, Regex r)
		{
			if ( str == null || string.IsNullOrEmpty( str.Trim() ) )
				return false;
			
			try
			{
            	if ( r.Match(str).Success )
                	return true;
            	else
                	return false;		
			}
			catch
			{
            	return false;		
			}
		}

		public static int GetInteger(string str, int defaultValue)
		{
			int nRetVal = defaultValue;
			
			// Only the current-culture pattern is tried. Under en-US, "12.5" matches, but
			// int.Parse throws and the default comes back; the same happens for a value past
			// int.MaxValue.
			if ( IsNumeric(str,NumericTemplate) )
			{
				try
				{
					nRetVal = int.Parse(str);
				}
				catch(Exception)
				{
				}
			}
			
			return nRetVal;
		}

		public static double GetDouble(string str, double defaultValue)
		{
			double oRetVal = defaultValue;
			if ( IsNumeric(str,NumericTemplate) )
			{
				try
				{
					oRetVal = double.Parse(str);
				}
				catch(Exception)
				{
				}
			}
			else if ( IsNumeric(str,USNumericTemplate) )
			{
				// Example: under a culture whose separator is ",", "3.5" fails the first pattern,
				// matches this one and parses as 3.5 with en-US rules.
				try
				{
					oRetVal = double.Parse(str, new CultureInfo("en-US"));
				}
				catch(Exception)
				{
				}
			}
			return oRetVal;
		}
	}
}
