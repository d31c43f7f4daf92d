/*
 * Wraps a decimal value and gives it parsing, formatting, expression evaluation, comparison and
 * two properties: a static random number and an absolute value. The native value is always a
 * decimal, and the other operations cast it directly.
 */
using System;
using System.Globalization;

namespace TordeLor.Engine
{
	public class NumericObject : BaseObject
	{
		[PropertyParameter(0, "Minimum", typeof(NumericObject), false)]
		[PropertyParameter(1, "Maximum", typeof(NumericObject), false)]
		[PropertyMetadata(typeof(NumericObject), PropertyFlags.CanRead | PropertyFlags.Static | PropertyFlags.NoCache)]
		public const string PropertyRandom = "Random";

		[PropertyMetadata(typeof(NumericObject), PropertyFlags.CanRead)]
		public const string PropertyAbs = "Abs";

		/// <summary>
		/// A single generator is shared by every caller, and calls to it are locked because it is
		/// not thread-safe.
		/// </summary>
		static readonly Random random = new Random();

		ExpressionEvaluator calculator;

		static object CreateNative(BaseObject obj)
		{
			if (obj != null)
				return (decimal)obj.Native;
			return new decimal(0);
		}

		static object GetRandom(BaseObject objStaticProp)
		{
			int maximum = (int)GetParameter<decimal>(objStaticProp, 1);
			// The upper bound is exclusive, and a Maximum of 0 means int.MaxValue: Minimum 1 with
			// Maximum 6 gives 1 to 5.
			lock (random) return (decimal)random.Next((int)GetParameter<decimal>(objStaticProp, 0), maximum != 0 ? maximum : int.MaxValue);
		}

		static object GetAbs(BaseObject objProp) { return Math.Abs((decimal)objProp.Parent.Native); }

		/// <summary>
		/// Stored text is always parsed with the invariant culture, while TryParse below accepts
		/// text in the current culture.
		/// </summary>
		public override void Parse(String internalString) { Native = Decimal.Parse(internalString, CultureInfo.InvariantCulture); }

		public override bool TryParse(string anyString)
		{
			decimal num;
			if (decimal.TryParse(anyString, out num)) {
				Native = num;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Shows up to 25 decimals without trailing zeros, so 2.50 prints as "2.5".
		/// </summary>
		public override String ToString() { return ((decimal)Native).ToString("0.#########################", CultureInfo.InvariantCulture); }

		public override string GetResolvableFormat(object native) { return ToString(); }

		public override bool Resolve(Resolvable resolvable)
		{
			try {
				// The calculator is created on first use and kept. Any evaluation error is
				// reported as false, with the value left unchanged.
				if (calculator == null)
					calculator = new ExpressionEvaluator();
				Native = calculator.Evaluate(resolvable);
				return true;
			} catch {
			}
			return false;
		}

		public override BaseObject ConvertTo(Type type, object data)
		{
			if (type == typeof(NumericObject))
				return new NumericObject() { Native = (decimal)Native };

			if (type == typeof(StringObject)) {
				StringObject newObj = new StringObject();
				if (data != null) {
					NumericFormat numberData = (NumericFormat)data;
					// Works on a clone of the current culture's number settings so the shared
					// culture is never changed. The "F" format pads to DecimalDigits.
					NumberFormatInfo nfi = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
					nfi.NumberDecimalDigits = numberData.DecimalDigits;
					// With both separators empty, "." is used as the decimal point: 1234.5 with
					// two digits gives "1234.50".
					if (String.IsNullOrEmpty(numberData.GroupSeparator) && String.IsNullOrEmpty(numberData.DecimalSeparator)) {
						nfi.NumberGroupSeparator = string.Empty;
						nfi.NumberDecimalSeparator = ".";
						newObj.Native = ((decimal)Native).ToString("F", nfi);
					} else {
						if (numberData.GroupSeparator != null)
							nfi.NumberGroupSeparator = numberData.GroupSeparator;
						if (numberData.DecimalSeparator != null)
							nfi.NumberDecimalSeparator = numberData.DecimalSeparator;
						newObj.Native = ((decimal)Native).ToString(String.IsNullOrEmpty(numberData.GroupSeparator) ? "F" : "N", nfi);
					}
				} else
					newObj.Native = ((decimal)Native).ToString();
				return newObj;
			}
			// Conversion is only possible to a number or to a string; every other target type
			// gives null.
			return null;
		}

		public override bool CompareTo(BaseObject obj, BlockCondition condition)
		{
			switch (condition) {
				case BlockCondition.Equal:
					// The other object's native value is also cast to decimal, so it must hold a
					// number.
					return (decimal)Native == (decimal)obj.Native;
				case BlockCondition.Greater:
					return (decimal)Native > (decimal)obj.Native;
				case BlockCondition.Less:
					return (decimal)Native < (decimal)obj.Native;
				default:
					throw new Exception("Cannot compare numeric values.");
			}
		}
	}
}
