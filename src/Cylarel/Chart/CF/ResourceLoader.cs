using System;
using System.IO;
using System.Reflection;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Cylarel.Chart.CF
{
	/// <summary>
	/// 	ResourceLoader class for loading different resource types from an Assembly manifest resource stream
	///     or from disk if it is available.
	/// </summary>
	public class ResourceLoader
	{
        /// <summary>
        /// Numeric Template to recognize numbers using the current culture's decimal separator.
        /// </summary>
        public static readonly Regex NumericTemplate = new Regex(@"^[\-+]?[\d]+(" + Regex.Escape(NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator) + @"[\d]+([eE][\-+][\d]+)?)?$");
        /// <summary>
        /// Numeric Template to recognize numbers using the US decimal separator.
        /// </summary>
        public static readonly Regex USNumericTemplate = new Regex(@"^[\-+]?[\d]+(" + Regex.Escape(new CultureInfo("EN-US").NumberFormat.CurrencyDecimalSeparator) + @"[\d]+([eE][\-+][\d]+)?)?$");

        protected ResourceLoader()
        {
        }

        /// <summary>
        /// Returns the first manifest name that equals resourceName or ends with "." plus it, in
        /// manifest order, so a short name matching several resources picks whichever the assembly
        /// lists first. Returns null when the assembly is null or nothing matches.
        /// </summary>
        private static string GetResourceName(Assembly assembly, string resourceName) 
        {
            string name = null;
            if(assembly != null) {
                string[] resourceNames = assembly.GetManifestResourceNames();
                foreach(string assemblyResource in resourceNames)
                {
                    if(assemblyResource.Equals(resourceName))
                    {
                        return assemblyResource;
                    }
                    else if(assemblyResource.EndsWith("." + resourceName))
                    {
                        return assemblyResource;
                    }
                }
            }
            return name;
        }

        /// <summary>
        /// 	Gets the resource stream from the resource name.
        /// </summary>
        public static Stream GetResourceStream(Assembly assembly, string resourceName)
        {
            Stream stream = null;
            string name = GetResourceName(assembly, resourceName);
            if(name != null) stream = assembly.GetManifestResourceStream(name);
            return stream;
        }

        /// <summary>
        /// 	Gets the file stream from a file path. If the file does not exist
        ///     it will search the entire read accessible manifest resource stream 
        ///     for a match.
        /// </summary>
        public static Stream GetFileStream(string path, Assembly assembly, bool preferLocal)
        {
            Stream stream = null;

            if (preferLocal && File.Exists(path))
            {
                stream = File.OpenRead(path);
            }
            else
            {
                string rootedPath = path;

                if (!Path.IsPathRooted(path))
                {
                    // The relative path resolves against the calling assembly's module directory,
                    // not the working directory.
                    string directory = Path.GetDirectoryName(Assembly.GetCallingAssembly().GetModules()[0].FullyQualifiedName);

                    rootedPath = directory + Path.DirectorySeparatorChar + path;
                }
                if (preferLocal && File.Exists(rootedPath))
                {
                    stream = File.OpenRead(rootedPath);
                }
                else
                {
                    // Since Embedded Resources->file path hierarchies use the '.' for separator, we
                    // attempt to replace with local system separators if possible then look for
                    // equivalent resource
                    path = path.Replace(Path.DirectorySeparatorChar, '.').Replace(Path.AltDirectorySeparatorChar, '.').Replace(' ', '_');
                    // A null assembly skips straight to the calling and executing assemblies.
                    if (assembly == null || (stream = GetResourceStream(assembly, path)) == null)
                    {
                        if ((stream = GetResourceStream(Assembly.GetCallingAssembly(), path)) == null)
                            stream = GetResourceStream(Assembly.GetExecutingAssembly(), path);
                    }
                }
            }
            return stream;
        }

        /// <summary>
        /// Check the number of the string.
        /// </summary>
        /// <param name="text">input string</param>
        /// <returns>if true, the input string is a number format, otherwise false.</returns>
        public static bool IsNumeric(string text)
        {
            bool isNumeric = IsNumeric(text, NumericTemplate);
            if (!isNumeric)
                isNumeric = IsNumeric(text, USNumericTemplate);
            return isNumeric;
        }

        /// <summary>
        /// Check the number of the string.
        /// </summary>
        /// <param name="text">input string.</param>
        /// <param name="template">The template that needed to check is applied.</param>
        /// <returns>if the input string is a number format, otherwise false.</returns>
        public static bool IsNumeric(string text, Regex template)
        {
            // Throws NullReferenceException on a null string because Trim runs before the null
            // check. A whitespace-only string returns false.
            if (string.IsNullOrEmpty(text.Trim()))
                return false;
            try
            {
                if (template.Match(text).Success)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Get the integer value.
        /// </summary>
        /// <param name="text">The input string.</param>
        /// <param name="defaultValue">The default int value.</param>
        /// <returns>If the input string is an integer, return the string value. otherwise, return the input default value.</returns>
        public static int GetInteger(string text, int defaultValue)
        {
            int value = defaultValue;
            if (IsNumeric(text, NumericTemplate))
            {
                try
                {
                    value = int.Parse(text);
                }
                catch (Exception)
                {
                }
            }
            return value;
        }

        /// <summary>
        /// Get the double value.
        /// </summary>
        /// <param name="text">The input string.</param>
        /// <param name="defaultValue">The default double value.</param>
        /// <returns>If the input string is a number, return the string value. otherwise, return the input default value.</returns>
        public static double GetDouble(string text, double defaultValue)
        {
            double value = defaultValue;
            if (IsNumeric(text, NumericTemplate))
            {
                try
                {
                    value = double.Parse(text);
                }
                catch (Exception)
                {
                }
            }
            else if (IsNumeric(text, USNumericTemplate))
            {
                try
                {
                    value = double.Parse(text, new CultureInfo("EN-US"));
                }
                catch (Exception)
                {
                }
            }
            return value;
        }

        /// <summary>
        /// Convert the enumerations list for binding using the resource manager.
        /// </summary>
        /// <param name="enumType">The type of the enumeration.</param>
        /// <param name="resourceManager">The resource manager which contains resources for the type, including keys in the form Typename_EnumValName.</param>
        public static List<EnumerationValue> ConvertEnumForBinding(Type enumType, ResourceManager resourceManager)
        {
            return ConvertEnumForBinding(enumType, resourceManager, null);
        }
        
        /// <summary>
        /// Convert the enumerations list for binding using the resource manager.
        /// Returns enumerations that make use of a specific key prefix for resource lookup.
        /// </summary>
        /// <param name="enumType">The type of the enumeration.</param>
        /// <param name="resourceManager">The resource manager which contains resources for the type, including keys in the form Typename_EnumValName.</param>
        public static List<EnumerationValue> ConvertEnumForBinding(Type enumType, ResourceManager resourceManager, Predicate<string> function)
        {
            List<EnumerationValue> enumValues = new List<EnumerationValue>();
            string typeName = enumType.Name;
            FieldInfo[] fields = enumType.GetFields(BindingFlags.Public | BindingFlags.Static);
            var names = from fieldInfo in fields
                        select fieldInfo.Name;
            foreach (string name in names)
            {
                bool include = true;
                if (function != null)
                    include = function(name);
                if (include)
                {
                    // Look for value
                    try
                    {
                        string value = resourceManager.GetString(typeName + "_" + name);
                        if (!string.IsNullOrEmpty(value))
                            enumValues.Add(new EnumerationValue(value, Enum.Parse(enumType, name, false)));
                        else
                            enumValues.Add(new EnumerationValue(name, Enum.Parse(enumType, name, false)));
                    }
                    catch
                    {
                        enumValues.Add(new EnumerationValue(name, Enum.Parse(enumType, name, false)));
                    }
                }
            }
            return enumValues;
        }

	}
}
