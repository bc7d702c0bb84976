/*
 * One parsed property: its name, value count, type and values as strings.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace MaxFileInfo
{
	public class MaxFileProperty
	{
		public int Count;

		public string Name;

		public PropertyType Type;

		public List<string> Values;
	}
}
