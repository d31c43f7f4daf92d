/*
 * Enum object over the ErrorType members; without a source it takes the first member in value
 * order.
 */
namespace TordeLor.Engine
{
    public class ErrorTypeObject : EnumObject<ErrorTypeObject>
    {
        static ErrorTypeObject()
        {
            Initialize<ErrorType>();
        }

        private static object CreateNative(BaseObject obj)
        {
            return CreateNative(obj, 0);
        }
    }
}
