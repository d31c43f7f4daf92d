using System;

namespace TordeLor.Common
{
	/// <summary>
	/// The values a new progress control starts with.
	/// </summary>
	public class ProgressControlInfo
	{
		public Decimal Maximum { get; set; }
		public Decimal Value { get; set; }

		public String Header { get; set; }
		public String Footer { get; set; }
	}
}
