using System;


namespace TordeLor.Executor.Generic
{
    public static partial class Loader
    {
        private sealed partial class LoadContext
        {
            /// <summary>
            /// Takes a component's XML type once, however many components name it.
            /// </summary>
            public bool IsNewType(Type type)
            {
                return !FoundTypes.Contains(type);
            }
        }
    }
}
