using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TordeLor.Common
{
	/// <summary>
	/// Hands out one XmlSerializer per type and set of extra types, built on first use and kept,
	/// since building one generates an assembly.
	/// </summary>
	public static class SerializerFactory
	{
		private static readonly Dictionary<string, XmlSerializer> serializers = new Dictionary<string, XmlSerializer>();

		public static XmlSerializer Get(Type type, Type[] extraTypes = null)
		{
			string key = type.AssemblyQualifiedName;
			if (extraTypes != null)
				foreach (Type extra in extraTypes)
					key += ";" + extra.AssemblyQualifiedName;

			lock (serializers)
			{
				if (!serializers.TryGetValue(key, out XmlSerializer serializer))
				{
					serializer = extraTypes == null ? new XmlSerializer(type) : new XmlSerializer(type, extraTypes);
					serializers.Add(key, serializer);
				}

				return serializer;
			}
		}
	}
}
