using System.Runtime.InteropServices;

namespace TordeLor.Engine
{
    /// <summary>
    /// Represents an enum for the VarEnum data types.
    /// </summary>
    public class VariantTypeObject : EnumObject<VariantTypeObject>
    {
        #region Initialization
        /// <summary>
        /// Initializes the static members of the <see cref="VariantTypeObject"/> class.
        /// </summary>
        static VariantTypeObject()
        {
            EnumObject<VariantTypeObject>.Initialize(new object[]{
                VarEnum.VT_DATE,
                VarEnum.VT_BSTR,
                VarEnum.VT_BOOL,
                VarEnum.VT_DECIMAL,
                VarEnum.VT_STREAM,
                VarEnum.VT_ARRAY
            }, null);
        }
        #endregion // Initialization

        #region Overrides
        /// <summary>
        /// Gets the native value for the object.
        /// </summary>
        private static object CreateNative(BaseObject obj)
        {
            return EnumObject<VariantTypeObject>.CreateNative(obj, 4);
        }
        #endregion // Overrides
    }
}
