using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TordeLor.Engine
{
    using T = System.Type;

    public enum Runner { CommandLine, SqlQuery, NetScriptCs, NetScriptVb }

    public enum ActionVerb { Set, New, Delete, Run }

    public enum BlockCondition { Empty, Equal, Less, Greater, Contains, True }

    [Flags]
    public enum ConnectorType
    {
        None    = 0,
        Output  = 1,
        Yes     = 2,
        No      = 4,
        Error   = 8,
        End     = 16,
        Input   = 256,
        Next    = 512
    }

    public enum RunGroup { Root, Begin, End }
    public enum InfoType { None, Information, Warning, Error }
    public enum ErrorType { None, Cancelled = -1, System = -2, FileNotFound = -12, AccessDenied = -15 }
    public enum DebugMode { None, Stop, Continue, StepInto, StepOver, StepOut }

    [Flags]
    public enum ObjectFlags
    {
        HasReferenceParameter = 1,
        External              = 2
    }

    [Flags]
    public enum ParameterFlags
    {
        None     = 0,
        Output   = 1,
        List     = 2,
        Optional = 4,
        // The Outlook component's names: a preset list of values (its functions read the value as
        // a list), and a parameter that may be left out.
        Preset   = List,
        Static   = Optional
    }

    [Flags]
    public enum PropertyFlags
    {
        None           = 0,
        HasInitializer = 1,
        CanRead        = 2,
        CanWrite       = 4,
        List           = 8,
        Static         = 16,
        NoCache        = 32,
        // The Outlook component's names for the same flags; its handlers show which: a ReadOnly,
        // Get, Readable or ReadAccess property has only a getter, a Default or ProducibleField one
        // a getter and a setter, a Collection, Enumerable or ForceList one is a list, and a
        // CollectionReadOnly list keeps its object but updates its items.
        ReadOnly           = CanRead,
        Get                = CanRead,
        Readable           = CanRead,
        ReadAccess         = CanRead,
        Set                = CanWrite,
        Writable           = CanWrite,
        WriteAccess        = CanWrite,
        Default            = CanRead | CanWrite,
        ProducibleField    = CanRead | CanWrite,
        Collection         = List,
        Enumerable         = List,
        ForceList          = List,
        CollectionReadOnly = List | CanRead | CanWrite
    }

    /// <summary>
    /// The Outlook component's names for the same actions: Add/Create insert, Update replaces, and
    /// Remove/RemoveAll/DeleteAll delete (a null key deletes all).
    /// </summary>
    public enum UpdatePropertyAction { Insert, Replace, Delete, Add = Insert, Create = Insert, Update = Replace, Remove = Delete, RemoveAll = Delete, DeleteAll = Delete }
}
