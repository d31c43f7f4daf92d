namespace TordeLor.Engine;

public partial class FunctionBlock
{
    /// <summary>
    /// An empty block, as loading creates it before its function is looked up.
    /// </summary>
    public FunctionBlock()
    {
    }

    public partial class Parameter
    {
        public Parameter(string id)
        {
            this.id = id;
        }
    }
}
