// Stand-in for the Swrve analytics service: remote settings (resource attributes) the host gives it.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace ALVOVIA.Platforms.SwrveManager
{
	public class SwrveResourceManager
	{
		readonly Dictionary<string, string> attributes = new Dictionary<string, string>();

		public void SetResourceAttribute(string resource, string attribute, string value)
		{
			attributes[Key(resource, attribute)] = value;
		}

		public T GetResourceAttribute<T>(string resource, string attribute, T defaultValue)
		{
			string value;
			if (!attributes.TryGetValue(Key(resource, attribute), out value))
				return defaultValue;
			try
			{
				return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
			}
			catch (Exception e)
			{
				if (!(e is FormatException || e is InvalidCastException || e is OverflowException))
					throw;
				Debug.LogWarning("[Swrve] " + resource + "." + attribute + " = \"" + value + "\" is not a " + typeof(T).Name + "; using " + defaultValue);
				return defaultValue;
			}
		}

		static string Key(string resource, string attribute)
		{
			return resource + "/" + attribute;
		}
	}
}
