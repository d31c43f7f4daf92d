/*
 * A block that acts on the object its Target reference names: Set gives it the Source value,
 * converted to the target's type through the optional Format (a StringFormat, NumericFormat,
 * DateFormat or XmlFormat) or restored from block data; New adds the Source value to a target
 * list, or builds the target again; Delete removes from a list or dictionary: an item named by
 * the target's Index or Key parameter, items equal to the Source value, or all of them. Run hands
 * the block's data to the Runner it names, such as a CommandLineRunner. Errors are handled as in
 * FunctionBlock.
 */
using System;
using System.Xml.Serialization;
using TordeLor.Common;

namespace TordeLor.Engine
{
	public class ActionBlock : BaseBlock
	{
		public const string DataVerb = "Verb";
		public const string DataTarget = "Target";
		/// <summary>
		/// A Reference, a Resolvable, or block data that the target restores itself from.
		/// </summary>
		public const string DataSource = "Source";
		public const string DataFormat = "Format";
		public const string DataRunner = "Runner";

		public ActionBlock() { }

		public ActionBlock(BlockGroup parent) : base(parent)
		{
			Connectors.Add(new Connector(this, ConnectorType.Output));
			Connectors.Add(new Connector(this, ConnectorType.Error));
		}

		public ActionVerb Verb
		{
			get { return Data.Get<ActionVerb>(DataVerb); }
		}

		public override bool IsInvalid
		{
			get
			{
				if (Utilities.Contains<Connector>(Connectors, c => c.Type != ConnectorType.Error && c.Type != ConnectorType.Input && c.External == null))
					return true;
				if (Verb != ActionVerb.Run && Data.Get<Reference>(DataTarget) == null)
					return true;
				return base.IsInvalid;
			}
		}

		public override Connector Run(Connector input, DebugMode debugMode)
		{
			ConnectorType type = ConnectorType.Output;
			try
			{
				if (Verb == ActionVerb.Run)
					BaseRunner.Create(Data.Get<Runner>(DataRunner)).Run(Data);
				else
					Apply(Verb, Data.Get<Reference>(DataTarget).Value);
			}
			catch (System.StackOverflowException)
			{
				throw;
			}
			catch (System.OutOfMemoryException)
			{
				throw;
			}
			catch (System.NullReferenceException)
			{
				throw;
			}
			catch (ErrorObject.Exception)
			{
				throw;
			}
			catch (System.Exception exception)
			{
				Parent.Root.LastError.SetSystem(exception);
				type = ConnectorType.Error;
			}
			return Connectors[type];
		}

		private void Apply(ActionVerb verb, BaseObject target)
		{
			object source = Data.Get<object>(DataSource);
			BlockDataCollection restore = source as BlockDataCollection;
			BaseObject value = null;
			if (source is Reference)
				value = ((Reference)source).Value;
			else if (source is Resolvable)
				value = ((Resolvable)source).Resolve();

			ListObject list = target as ListObject;
			switch (verb)
			{
				case ActionVerb.Set:
					if (restore != null)
						target.Restore(restore);
					else
					{
						object format = Data.Get<object>(DataFormat);
						if (format == null && target.GetType().IsInstanceOfType(value))
							target.Native = value.CloneNative();
						else if (format == null && target is VariantObject)
						{
							// A variant takes a copy of any value.
							BaseObject copy = BaseObject.Create(value.GetType(), null, null, null);
							copy.Native = value.CloneNative();
							target.Native = copy;
						}
						else
						{
							BaseObject converted = value.ConvertTo(target.GetType(), format);
							if (converted == null)
								throw new InvalidCastException("Can't convert " + value.GetType().Name + " to " + target.GetType().Name);
							target.Native = converted.Native;
						}
					}
					break;

				case ActionVerb.New:
					if (list != null)
						list.New(value ?? (list.Parent == null ? BaseObject.Create(list.ItemType, null, null, null) : null));
					else
					{
						target.Initialize(false);
						if (restore != null)
							target.Restore(restore);
					}
					break;

				case ActionVerb.Delete:
					BaseObject owner = target.Parent;
					if (owner is ListObject && target.PropName == ListObject.PropertyIndex)
						((ListObject)owner).Delete(BaseObject.GetParameter<decimal>(target, 0));
					else if (owner is DictionaryObject && target.PropName == DictionaryObject.PropertyKey)
						((DictionaryObject)owner).Delete(new VariantObject() { Native = BaseObject.GetParameter<BaseObject>(target, 0) });
					else if (owner is DictionaryObject && target.PropName == DictionaryObject.PropertyIndex)
						((DictionaryObject)owner).Delete(BaseObject.GetParameter<decimal>(target, 0));
					else if (list != null)
						list.Delete(value);
					else if (target is DictionaryObject)
						((DictionaryObject)target).Delete(null);
					else
						target.Native = null;
					break;
			}
		}

		public override IXmlData Serialize() { return XmlData.Serialize(this, new XmlData()); }

		[Serializable]
		[XmlType("ActionBlock")]
		public new class XmlData : BaseBlock.XmlData
		{
			public override BaseBlock Deserialize(BlockGroup parent)
			{
				return Deserialize(new ActionBlock(), parent);
			}
		}
	}
}
