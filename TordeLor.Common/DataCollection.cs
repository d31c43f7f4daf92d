/*
 * Holds values under string keys, with typed reads, writes that drop null or empty values, and
 * cloning of ICloneable values. Get returns the default for a missing key or a null value. It
 * converts string values only to bool or decimal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace TordeLor.Common
{
	public class DataCollection : Dictionary<string, object>, ISupportXmlData
	{
		public T Get<T>(string id) => Get(id, default(T));

		public T Get<T>(string id, T defaultValue)
		{
			if (TryGetValue(id, out object value))
			{
				if (value == null) return defaultValue;

				if (value is T) return (T)value;

				string stringValue = value as string;

				if (stringValue != null)
				{
					value = null;

					Type type = typeof(T);

					if (type == typeof(bool))
					{
						// bool.TryParse ignores case, so Get<bool> on "True" returns true.
						if (bool.TryParse(stringValue, out bool b)) value = b;
						else if (stringValue == "true") value = true;
						else if (stringValue == "false") value = false;
					}
					else if	(type == typeof(decimal))
					{
						// Uses the invariant culture, so "1,234.5" parses to 1234.5 whatever the
						// machine's locale.
						if (decimal.TryParse(stringValue, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d)) value = d;
					}

					if (value != null) return (T)value;
				}

				// Reached when a stored value is neither T nor a convertible string, for example
				// Get<int> on "5".
				throw new InvalidCastException();
			}
			else
			{
				return defaultValue;
			}
		}

		public void Set(string id, object value)
		{
			if (value != null)
			{
				ICollection collection = value as ICollection;

				if (collection != null)
				{
					// An empty collection is treated like null: the key is removed rather than
					// stored.
					if (collection.Count == 0)
					{
						Remove(id);
						return;
					}
				}

				this[id] = value;
			}
			else Remove(id);
		}

		public void Set<T>(string id, T value, Predicate<T> match)
		{
			if (match(value)) this[id] = value;
			else Remove(id);
		}

		public virtual DataCollection Clone()
		{
			DataCollection clonedData = new DataCollection();

			foreach (var e in this)
			{
				object value = null;

				if (e.Value != null)
				{
					// Values that don't implement ICloneable are shared between the original and
					// the clone.
					value = e.Value is ICloneable ? ((ICloneable)e.Value).Clone() : e.Value;
				}

				clonedData.Add(e.Key, value);
			}

			return clonedData;
		}

		public IXmlData Serialize() => XmlDataCollection.FromCollection(this);

		public virtual XmlDataCollection CreateXmlData() => new XmlDataCollection();
	}
}
