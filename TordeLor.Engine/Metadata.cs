/*
 * Declares reference kinds stored as 16-bit character codes, a contract for objects that report
 * their references, and the delegate shapes used for function blocks and property access.
 */
using System;
using System.Collections.Generic;

namespace TordeLor.Engine
{
    using T = System.Type;

    public enum ReferenceKind : ushort {
        None          = '?', Global = 0x47, Local = 0x56, 
        Linked        =  'L', Localized = 'I', Static = 'S' }

    public interface ISupportReferences
    {
        List<Reference> GetReferences();
    }

    public delegate ConnectorType FunctionHandler(FunctionBlock function);

    public delegate object GetPropertyHandler(BaseObject objProp);

    public delegate void SetPropertyHandler(BaseObject objParent, BaseObject newValue);

    public delegate void PropertyInitializer(BaseObject objProp);

    /// <summary>
    /// Because native is passed by ref, the handler can replace the caller's object.
    /// </summary>
    public delegate void UpdatePropertyHandler(BaseObject objListProp, UpdatePropertyAction action, object index, ref object native);
}
