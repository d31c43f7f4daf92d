namespace TordeLor.Executor.Generic
{
    /// <summary>
    /// A utility run as one of an advanced group's rules.
    /// </summary>
    public class Rule : Utility
    {
    }
}
