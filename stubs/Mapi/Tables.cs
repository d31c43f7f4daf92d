/*
 * MAPI stand-in (host): tables (IMAPITable) over the in-memory store, and restrictions
 * (_SRestriction, MAPI's filter tree) evaluated against table rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public unsafe struct _SAndRestriction
{
    public uint cRes;
    public _SRestriction* lpRes;
}

[StructLayout(LayoutKind.Sequential)]
public unsafe struct _SNotRestriction
{
    public uint ulReserved;
    public _SRestriction* lpRes;
}

[StructLayout(LayoutKind.Sequential)]
public unsafe struct _SContentRestriction
{
    public uint ulFuzzyLevel;
    public uint ulPropTag;
    public _SPropValue* lpProp;
}

[StructLayout(LayoutKind.Sequential)]
public unsafe struct _SPropertyRestriction
{
    public uint relop;
    public uint ulPropTag;
    public _SPropValue* lpProp;
}

[StructLayout(LayoutKind.Sequential)]
public struct _SBitMaskRestriction
{
    public uint relBMR;
    public uint ulPropTag;
    public uint ulMask;
}

[StructLayout(LayoutKind.Sequential)]
public struct _SExistRestriction
{
    public uint ulReserved1;
    public uint ulPropTag;
    public uint ulReserved2;
}

[StructLayout(LayoutKind.Sequential)]
public unsafe struct _SSubRestriction
{
    public uint ulSubObject;
    public _SRestriction* lpRes;
}

[StructLayout(LayoutKind.Explicit, Size = 24)]
public struct __URES
{
    [FieldOffset(0)] public _SAndRestriction resAnd;
    [FieldOffset(0)] public _SAndRestriction resOr;
    [FieldOffset(0)] public _SNotRestriction resNot;
    [FieldOffset(0)] public _SContentRestriction resContent;
    [FieldOffset(0)] public _SPropertyRestriction resProperty;
    [FieldOffset(0)] public _SBitMaskRestriction resBitMask;
    [FieldOffset(0)] public _SExistRestriction resExist;
    [FieldOffset(0)] public _SSubRestriction resSub;
}

/// <summary>RES_AND 0, RES_OR 1, RES_NOT 2, RES_CONTENT 3, RES_PROPERTY 4, RES_BITMASK 6, RES_EXIST 8, RES_SUBRESTRICTION 9.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct _SRestriction
{
    public uint rt;
    public uint pad;
    public __URES res;
}

namespace Mapi
{
    /// <summary>A table: rows read from a source when queried, with columns, filter and cursor.</summary>
    internal sealed class Table
    {
        readonly Func<IEnumerable<IPropSource>> source;
        uint[] columns;
        Func<IPropSource, bool> filter = row => true;
        List<IPropSource> rows;
        int position;

        internal Table(Func<IEnumerable<IPropSource>> source, params uint[] defaultColumns)
        {
            this.source = source;
            columns = defaultColumns;
        }

        List<IPropSource> Rows
        {
            get
            {
                if (rows == null)
                {
                    rows = source().Where(filter).ToList();
                }
                return rows;
            }
        }

        internal void SetColumns(uint[] tags)
        {
            columns = tags;
        }

        internal unsafe void Restrict(_SRestriction* restriction)
        {
            if (restriction == null)
            {
                filter = row => true;
            }
            else
            {
                Restriction compiled = Restriction.Compile(restriction);
                filter = row => compiled.Matches(row);
            }
            rows = null;
            position = 0;
        }

        internal int Count
        {
            get { return Rows.Count; }
        }

        internal void Seek(int origin, int offset)
        {
            position = Math.Max(0, Math.Min(Rows.Count, (origin == 0 ? 0 : origin == 2 ? Rows.Count : position) + offset));
        }

        internal unsafe _SRowSet* Query(int count)
        {
            List<IPropSource> all = Rows;
            int take = Math.Max(0, Math.Min(count, all.Count - position));
            List<Func<uint, object>> batch = new List<Func<uint, object>>();
            for (int i = 0; i < take; i++)
            {
                IPropSource row = all[position + i];
                int depth = Depth(row);
                batch.Add(tag => tag == Tag.PR_DEPTH ? depth : row.Get(tag));
            }
            position += take;
            return Mapi32.BuildRows(columns, batch);
        }

        internal Func<IPropSource, int> DepthOf;

        int Depth(IPropSource row)
        {
            return DepthOf == null ? 0 : DepthOf(row);
        }
    }

    /// <summary>A restriction copied out of caller memory into a tree of predicates.</summary>
    internal sealed class Restriction
    {
        uint type, tag, relop, fuzzy, mask;
        object value;
        List<Restriction> children = new List<Restriction>();

        internal static unsafe Restriction Compile(_SRestriction* source)
        {
            Restriction r = new Restriction { type = source->rt };
            switch (source->rt)
            {
                case 0:
                case 1:
                    for (int i = 0; i < source->res.resAnd.cRes; i++)
                    {
                        r.children.Add(Compile(source->res.resAnd.lpRes + i));
                    }
                    break;
                case 2:
                    r.children.Add(Compile(source->res.resNot.lpRes));
                    break;
                case 3:
                    r.fuzzy = source->res.resContent.ulFuzzyLevel;
                    r.tag = source->res.resContent.ulPropTag;
                    r.value = Mapi32.ReadValue(source->res.resContent.lpProp);
                    break;
                case 4:
                    r.relop = source->res.resProperty.relop;
                    r.tag = source->res.resProperty.ulPropTag;
                    r.value = Mapi32.ReadValue(source->res.resProperty.lpProp);
                    break;
                case 6:
                    r.relop = source->res.resBitMask.relBMR;
                    r.tag = source->res.resBitMask.ulPropTag;
                    r.mask = source->res.resBitMask.ulMask;
                    break;
                case 8:
                    r.tag = source->res.resExist.ulPropTag;
                    break;
                case 9:
                    r.tag = source->res.resSub.ulSubObject;
                    r.children.Add(Compile(source->res.resSub.lpRes));
                    break;
                default:
                    throw new NotSupportedException("restriction type " + source->rt);
            }
            return r;
        }

        internal bool Matches(IPropSource row)
        {
            switch (type)
            {
                case 0: return children.All(c => c.Matches(row));
                case 1: return children.Any(c => c.Matches(row));
                case 2: return !children[0].Matches(row);
                case 3: return MatchesContent(row.Get(tag));
                case 4: return MatchesProperty(row.Get(tag));
                case 6:
                    object bits = row.Get(tag);
                    bool zero = bits == null || (Convert.ToUInt32(bits) & mask) == 0;
                    return relop == 0 ? zero : !zero;
                case 8: return row.Get(tag) != null;
                case 9:
                    Message message = row as Message;
                    if (message == null)
                    {
                        return false;
                    }
                    IEnumerable<IPropSource> subObjects = tag == Tag.PR_MESSAGE_RECIPIENTS
                        ? message.Recipients.Cast<IPropSource>() : message.Attachments.Cast<IPropSource>();
                    return subObjects.Any(s => children[0].Matches(s));
            }
            return false;
        }

        bool MatchesContent(object actual)
        {
            string text = actual as string, pattern = value as string;
            if (text == null || pattern == null)
            {
                byte[] bytes = actual as byte[], wanted = value as byte[];
                return bytes != null && wanted != null && bytes.SequenceEqual(wanted);
            }
            StringComparison comparison = (fuzzy & 0x00010000) != 0 ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            switch (fuzzy & 0xFFFF)
            {
                case 1: return text.IndexOf(pattern, comparison) >= 0;
                case 2: return text.StartsWith(pattern, comparison);
            }
            return string.Equals(text, pattern, comparison);
        }

        bool MatchesProperty(object actual)
        {
            if (actual == null)
            {
                return false;
            }
            int compared;
            if (actual is string)
            {
                compared = string.Compare((string)actual, value as string, StringComparison.OrdinalIgnoreCase);
            }
            else if (actual is byte[])
            {
                compared = ((byte[])actual).SequenceEqual((byte[])value) ? 0 : 1;
            }
            else
            {
                compared = ((IComparable)actual).CompareTo(Convert.ChangeType(value, actual.GetType()));
            }
            switch (relop)
            {
                case 0: return compared < 0;
                case 1: return compared <= 0;
                case 2: return compared > 0;
                case 3: return compared >= 0;
                case 4: return compared == 0;
                case 5: return compared != 0;
            }
            return false;
        }
    }
}
