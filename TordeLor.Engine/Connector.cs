/*
 * Represents one link point of a block, identified by a type such as Yes, No or Error and by an
 * integer Id. XML serialization cannot keep object references, so XmlData stores the connector's
 * Id and the Id of its external partner instead. Deserialization rebuilds a connector from Type
 * and Id alone. The owning block is set internally through SetBlock, while External, Type and
 * IsDebugBreak can be set freely.
 */
using TordeLor.Common;
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Xml.Schema;

namespace TordeLor.Engine
{
	/// <summary>
	/// Represents a <see cref="BaseBlock">block's</see> connector.
	/// </summary>
	public partial class Connector : TordeLor.Common.ISupportXmlData
	{
		#region XML serialization

		/// <summary>
		/// Defines a connector class that is capable of being serialized as XML.
		/// </summary>
		/// <remarks>
		/// <para>The properties of this class are all decorated with attributes of the <see cref="System.Xml.Serialization"/> namespace.
		/// This enables an <see cref="System.Xml.Serialization.XmlSerializer"/> instance to serialize this class as XML. It must be
		/// serialized and defined as a type, because an arbitrary class inheriting from <see cref="BaseBlock"/> cannot be serialized without
		/// knowing the exact type. For that reason, the serialization engine refers to connectors by serializing an instance of this class.</para>
		/// </remarks>
		[Serializable]
		[XmlType("Connector")]
		public class XmlData : IXmlData
		{
			/// <summary>
			/// Gets or sets the unique identifier for the connector that can be referenced by within a connecting serialized instance.
			/// </summary>
			[XmlAttribute]
			[DefaultValue(0)]
			public int Id { get; set; }
			/// <summary>
			/// Gets or sets the identifier for the externally connected connector.
			/// </summary>
			/// <remarks>If the connector doesn't have an external connector, then this property will be set to zero.</remarks>
			[XmlAttribute]
			[DefaultValue(0)]
			public int ExternalId { get; set; }
			/// <summary>
			/// Gets or sets the type of the serialized connector instance.
			/// </summary>
			/// <remarks>The serialization infrastructure isn't able to track the order or source of an connector. Instead it relies
			/// on the impact of a connector. Every block defines its own specified connectors (like "Yes", "No", etc.) and
			/// these special connectors can be assigned with a specific situation in this property.</remarks>
			[XmlAttribute]
			public ConnectorType Type { get; set; }

			/// <summary>
			/// Serializes a <see cref="Connector"/> instance into a <see cref="XmlData"/> instance.
			/// </summary>
			/// <param name="connector">The connector that should be serialized.</param>
			/// <returns>Returns a serialized XML object.</returns>
			public static XmlData Serialize(Connector connector)
			{
				// An unconnected connector leaves ExternalId at zero, which DefaultValue(0) also
				// leaves out of the XML output.
				XmlData xmlData = new XmlData();
				xmlData.Id = connector.Id;
				xmlData.Type = connector.Type;
				if (connector.External != null)
					xmlData.ExternalId = connector.External.Id;

				return xmlData;
			}

			/// <summary>
			/// Deserializes a serialized connector instance.
			/// </summary>
			/// <returns>Returns the deserialized connector.</returns>
			public object Deserialize()
			{
				// Only Type and Id are carried over. The new connector's External stays null, so
				// ExternalId has to be read from this XmlData to relink it. IsDebugBreak is not
				// stored and starts false.
				Connector.ReserveId(this.Id);
				return new Connector(Type)
				{
					Id = this.Id
				};
			}
		}

		/// <inheritdoc/>
		public IXmlData Serialize()
		{
			// Returns the XmlData form, which holds Ids instead of object references.
			return XmlData.Serialize(this);
		}

		#endregion

		#region Fields

		// Type backing the Type property.
		private ConnectorType type = ConnectorType.No;
		// Id backing the Id property.
		private int id = 0;
		// Block backing the Block property.
		private BaseBlock block;
		// External connector backing the External property.
		private Connector external;
		// Is debug-break backing the IsDebugBreak property.
		private bool isDebugBreak;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the <see cref="ConnectorType">connector type</see>.
		/// </summary>
		public ConnectorType Type
		{
			get { return type; }
			// Without an assignment the type is No, the field's initial value.
			set { type = value; }
		}

		/// <summary>
		/// Gets or sets the identifier of the connector.
		/// </summary>
		/// <remarks>
		/// <para>The identifier of a connector is required for certain operations. For example, a connector is serialized
		/// through the <see cref="Connector.XmlData"/> class, which, as with all XML serializations, does not keep the
		/// reference of connected instances. Instead the identifier must be used, so that the XML serialization process
		/// creates a network of these identifiers at serialization. In the deserialization the identifier
		/// will be used by the serialization algorithm, to find the respective connector.</para>
		/// </remarks>
		public int Id
		{
			get { return id; }
			// Zero is also what ExternalId holds when there is no external connector, and
			// DefaultValue(0) omits both from the XML.
			set { id = value; }
		}

		/// <summary>
		/// Gets the <see cref="BaseBlock">block</see> the connector belongs to.
		/// </summary>
		public BaseBlock Block
		{
			// This property is read-only; the owning block is assigned through the internal
			// SetBlock, so only the engine assembly can change it.
			get { return block; }
		}

		internal void SetBlock(BaseBlock value)
		{
			block = value;
		}

		/// <summary>
		/// Gets or sets the externally connected connector.
		/// </summary>
		public Connector External
		{
			get { return external; }
			// Null means unconnected; ConditionBlock.IsInvalid treats that as invalid for every
			// connector except the error one.
			set { external = value; }
		}

		/// <summary>
		/// Gets or sets whether the connector is a debug-break.
		/// </summary>
		public bool IsDebugBreak
		{
			get { return isDebugBreak; }
			// Not part of XmlData, so a serialize and deserialize round trip resets it to false.
			set { isDebugBreak = value; }
		}

		#endregion
	}
}
