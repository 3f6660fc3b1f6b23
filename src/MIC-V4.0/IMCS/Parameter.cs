/*
 * Loads ParameterTable.txt from the program folder once, the first time the class is used, and
 * converts between a parameter's code, register address, register value and shown text. Function
 * codes (with a dash) and running-status items (without one) share the one list. Values travel as
 * unsigned 16-bit register numbers scaled by 10 to the power Decimals. A missing or malformed file
 * surfaces as a TypeInitializationException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace IMCS
{
	/// <summary>A KE300 function code or running-status item of ParameterTable.txt.</summary>
	internal class Parameter
	{
		/// <summary>Attribute (the image index of ImageList_MenuAndParaList): 2 changeable while running, 3 only while stopped, 4 read-only.</summary>
		public const int ReadOnly = 4;

		public static readonly List<Parameter> Table = Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ParameterTable.txt"));

		public static IEnumerable<Parameter> FunctionCodes => Table.Where(p => p.Code.Contains("-"));
		public static IEnumerable<Parameter> StatusItems => Table.Where(p => !p.Code.Contains("-"));

		public string Group, Code, Description, Range;
		public int Default, Attribute, Decimals;

		/// <summary>PX-YY: high byte the group number (P0..PF), low byte YY; a running-status item's code is its address in hex.</summary>
		public int Address => Code.Contains("-") ? Convert.ToInt32(Code.Substring(1, 1), 16) << 8 | int.Parse(Code.Substring(3)) : Convert.ToInt32(Code, 16);

		public string Format(int value) => (value / Scale).ToString("F" + Decimals, CultureInfo.InvariantCulture);

		/// <summary>The register value of a text such as "60.00"; throws on an entry that is not a number in 0..65535.</summary>
		public int Parse(string text) => decimal.ToUInt16(Math.Round(decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) * Scale));

		private decimal Scale => (decimal)Math.Pow(10, Decimals);

		/// <summary>Lines "[group name]", then "code|description|default|range|attribute|decimals".</summary>
		private static List<Parameter> Load(string path)
		{
			List<Parameter> table = new List<Parameter>();
			string group = null;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] fields = line.Split('|');
				// The group stays in force for every following line until the next "[...]" line;
				// entries before any header get a null group.
				if (line.StartsWith("["))
				{
					group = line.Trim('[', ']');
				}
				else if (fields.Length == 6)
				{
					// Lines without exactly six fields are skipped, but a non-number in a numeric
					// field throws and stops the whole load.
					table.Add(new Parameter { Group = group, Code = fields[0], Description = fields[1], Default = int.Parse(fields[2]), Range = fields[3], Attribute = int.Parse(fields[4]), Decimals = int.Parse(fields[5]) });
				}
			}
			return table;
		}
	}
}
