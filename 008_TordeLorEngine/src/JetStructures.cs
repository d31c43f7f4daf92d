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
        Optional = 4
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
        NoCache        = 32
    }

    public enum UpdatePropertyAction { Insert, Replace, Delete }
}
