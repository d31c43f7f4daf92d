using System;
using TordeLor.Common;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Represent interface of Outlook rule object.
	/// </summary>
	[Guid("4FDFF6AB-1351-40E6-9972-6A394C785AD4")]
	public interface IOutlookRule: IOutlookPersist, IOutlookObjectWithFolders, IOutlookObjectWithEmails
	{
		/// <summary>
		/// Gets or sets the identifier of this rule object in collection.
		/// </summary>
		int Index { get; set; }

		/// <summary>
		/// Gets or sets count of executions of this rule object.
		/// </summary>
		int ExecutionCount { get; set; }

		/// <summary>
		/// Gets or sets value indicating that this object is enabled and can be executed.
		/// </summary>
		bool IsEnabled { get; set; }

		/// <summary>
		/// Gets or sets value indicating that this data collection should ignore errors that occurs
		/// during rule execution and continue with rule sequence.
		/// </summary>
		bool IsIgnoreErrors { get; set; }

		/// <summary>
		/// Gets or sets value indicating that folders enumeration group this rule use is group expandable.
		/// </summary>
		bool IsExpandGroups { get; set; }

		/// <summary>
		/// Gets or sets value indicating that common engine should be debugged during rule execution.
		/// </summary>
		bool IsDebugEnabled { get; set; }

		/// <summary>
		/// Gets or sets value indicating that this object was executed in Begin method of another engine instance.
		/// </summary>
		bool IsBeginExecuted { get; set; }

		/// <summary>
		/// Gets or sets value indicating that this object was executed in End method of another engine instance.
		/// </summary>
		bool IsEndExecuted { get; set; }

		/// <summary>
		/// Gets or sets value indicating that parameters of this object are equal to last executed values.
		/// </summary>
		bool IsAllowSecureChange { get; set; }

		/// <summary>
		/// Gets value indicating that this rule has layout definitions.
		/// </summary>
		bool HasLayout { get; }

		/// <summary>
		/// Gets or sets the schema identifier of rule object as XML.
		/// </summary>
		string Schema { get; set; }

		/// <summary>
		/// Gets or sets logging level of rule object when it is in common engine list to execute.
		/// </summary>
		LoggingLevel LoggingLevel { get; set; }

		/// <summary>
		/// Gets type of items that rule handles specially.
		/// </summary>
		OutlookItemType IteratedType { get; }

		/// <summary>
		/// Gets reference to structure that represents version of this object.
		/// </summary>
		VersionEx Version { get; }

		/// <summary>
		/// Gets type of rule represented by this object.
		/// </summary>
		OutlookRuleType RuleType { get; }

		/// <summary>
		/// Gets type of rule button that can appear in toolbar, context menu or under general Outlook buttons
		/// such as <b>New</b> or <b>Tools</b> buttons.
		/// Only rule with type of <b>Action</b> can have action buttons.
		/// </summary>
		OutlookManualFlags RulePlacement { get; }

		/// <summary>
		/// Gets the identifier of GUID object that executes this rule.
		/// </summary>
		Guid Component { get; }

		/// <summary>
		/// Gets type of value that should be set as initial.
		/// Initial value that can be not defined completely in schema,
		/// it can be changed by user as arguments of dialog box.
		/// </summary>
		string InputType { get; }

		/// <summary>
		/// Gets description of rule object that appear in rule list.
		/// </summary>
		/// <remarks>Usually may be used in input data report and rule list.</remarks>
		string Description { get; }

		/// <summary>
		/// Gets the description part in the schema that defines initial values.
		/// </summary>
		/// <remarks>Usually may be used in input data report and rule list.</remarks>
		string InputDescription { get; }

		/// <summary>
		/// Gets external objects defined in schema for this rule object.
		/// </summary>
		SchemaExternals Externals { get; }

		/// <summary>
		/// Gets collection of properties defined in schema for this object.
		/// </summary>
		DataCollection Properties { get; }

		/// <summary>
		/// Gets list of restrictions of this rule as preliminary conditions.
		/// </summary>
		List<IOutlookRestrictionItem> Restrictions { get; }

#region IOutlookRule

		/// <summary>
		/// Updates external objects of this rule object.
		/// </summary>
		/// <param name="externals">External objects to apply.</param>
		void UpdateExternals(SchemaExternals externals);

		/// <summary>
		/// Compares external objects of this rule object with specified ones.
		/// </summary>
		/// <param name="externals">External objects to compare with.</param>
		/// <returns><b>True</b> if external objects match.</returns>
		bool CompareExternals(SchemaExternals externals);

		/// <summary>
		/// Create a copy of the object that implements this interface.
		/// </summary>
		/// <returns>Reference to cloned object that inherits from this interface.</returns>
		IOutlookRule Clone();

#endregion // IOutlookRule
	}
}
