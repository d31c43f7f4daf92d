/*
 * Holds a version as an eight-byte buffer of four ushort fields (major, minor, build, flags),
 * which the properties read and write in place. ToBinary and the byte-array constructor therefore
 * exchange that exact layout. TryParse reads text such as "1.2.3 Beta" and ToString writes it
 * back. Equality and ordering both come from a packed 64-bit key built in CompareTo.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

namespace TordeLor.Common
{
	public class VersionEx : IComparable<VersionEx>, IEquatable<VersionEx>, ICloneable, IComparable
	{
		/// <summary>
		/// Byte offsets of the four two-byte fields; BitConverter uses the machine's byte order.
		/// </summary>
		private const int Length = 8;
		private const int PosMajor = 0;
		private const int PosMinor = 2;
		private const int PosBuild = 4;
		private const int PosFlags = 6;

		/// <summary>
		/// Accepts "major.minor" with an optional ".build" and an optional " Special" or " Beta"
		/// suffix; the suffix's trailing number is matched but dropped.
		/// </summary>
		private static readonly Regex regex = new Regex(@"^(?<mj>\d+)\.(?<mn>\d+)(?:\.(?<bl>\d+))?(?: (?<fl>Special|Beta)(?: \d+)?)?$", RegexOptions.Compiled);

		private byte[] data;

		public VersionEx()
		{
			data = new byte[Length];
		}
		public VersionEx(byte[] data)
		{
			// Keeps the caller's array without copying it or checking its length, so later
			// property setters write into that array.
			this.data = data;
		}

		[XmlAttribute]
		[DefaultValue((ushort)0)]
		public ushort Major
		{
			get { return BitConverter.ToUInt16(data, PosMajor); }
			set { BitConverter.GetBytes(value).CopyTo(data, PosMajor); }
		}
		[XmlAttribute]
		[DefaultValue((ushort)0)]
		public ushort Minor
		{
			get { return BitConverter.ToUInt16(data, PosMinor); }
			set { BitConverter.GetBytes(value).CopyTo(data, PosMinor); }
		}
		[XmlAttribute]
		[DefaultValue((ushort)0)]
		public ushort Build
		{
			get { return BitConverter.ToUInt16(data, PosBuild); }
			set { BitConverter.GetBytes(value).CopyTo(data, PosBuild); }
		}
		[XmlAttribute]
		[DefaultValue(VersionFlags.None)]
		public VersionFlags Flags
		{
			get { return (VersionFlags)BitConverter.ToUInt16(data, PosFlags); }
			set { BitConverter.GetBytes((ushort)value).CopyTo(data, PosFlags); }
		}

		public static bool TryParse(string versionString, out VersionEx version)
		{
			version = new VersionEx();
			// A null string makes Regex.Match throw; with no match, version keeps its fresh zero
			// fields and the method returns false.
			Match m = regex.Match(versionString);
			if (m.Success)
			{
				ushort mj, mn;
				if (!ushort.TryParse(m.Groups["mj"].Value, out mj) || !ushort.TryParse(m.Groups["mn"].Value, out mn))
					return false;
				version.Major = mj;
				version.Minor = mn;
				Group g = m.Groups["bl"];
				if (g.Success)
				{
					ushort bl;
					// "1.2.70000" returns false with Major 1 and Minor 2 already written to
					// version.
					if (!ushort.TryParse(g.Value, out bl))
						return false;
					version.Build = bl;
				}
				g = m.Groups["fl"];
				if (g.Success)
					version.Flags = (VersionFlags)Enum.Parse(typeof(VersionFlags), g.Value);
			}
			return m.Success;
		}

		public static bool operator ==(VersionEx v1, VersionEx v2)
		{
			return (object)v1 == null ? (object)v2 == null : v1.Equals(v2);
		}
		public static bool operator !=(VersionEx v1, VersionEx v2)
		{
			return !(v1 == v2);
		}

		public static bool operator <(VersionEx v1, VersionEx v2)
		{
			return v1.CompareTo(v2) < 0;
		}
		public static bool operator >(VersionEx v1, VersionEx v2)
		{
			return v1.CompareTo(v2) > 0;
		}

		public static bool operator >=(VersionEx v1, VersionEx v2)
		{
			return v1.CompareTo(v2) >= 0;
		}
		public static bool operator <=(VersionEx v1, VersionEx v2)
		{
			return v1.CompareTo(v2) <= 0;
		}

		public override bool Equals(object obj)
		{
			VersionEx version = obj as VersionEx;
			if (version == null)
				return false;

			// Equality means CompareTo returns 0, so 1.2 Special equals 1.2, while 1.2 Beta does
			// not.
			return this.CompareTo(version) == 0;
		}
		public bool Equals(VersionEx version)
		{
			return this.Equals((object)version);
		}

		public override string ToString()
		{
			string text = string.Concat(Major.ToString(), '.', Minor.ToString());
			// A zero build is omitted, so parsing "1.2.0" prints back as "1.2".
			if (Build > 0)
				text = string.Concat(text, '.', Build.ToString());
			if (Flags != VersionFlags.None)
				text = string.Concat(text, ' ', Flags.ToString());

			return text;
		}
		public override int GetHashCode()
		{
			return ((ushort)(Major ^ Build) << 16) | (ushort)(Minor ^ (ushort)(Flags & VersionFlags.Beta)) << 16;
		}

		public int CompareTo(object obj)
		{
			return this.CompareTo((VersionEx)obj);
		}
		public int CompareTo(VersionEx version)
		{
			// Packs Major, Minor and Build into the top 48 bits and sets bit 0 when Beta is
			// absent. So 1.2 Beta (bit 0 clear) sorts just below 1.2, and Special and Private are
			// ignored.
			ulong v1 = ((ulong)Major << 48) | ((ulong)Minor << 32) | (uint)(Build << 16) | (ushort)(~(ushort)Flags & 1);
			ulong v2 = ((ulong)version.Major << 48) | ((ulong)version.Minor << 32) | (uint)(version.Build << 16) | (ushort)(~(ushort)version.Flags & 1);

			return v1 < v2 ? -1 : (v1 > v2 ? +1 : 0);
		}

		public object Clone()
		{
			return new VersionEx(this.ToBinary());
		}

		public byte[] ToBinary()
		{
			byte[] result = (byte[])data.Clone();
			return result;
		}
	}
}
