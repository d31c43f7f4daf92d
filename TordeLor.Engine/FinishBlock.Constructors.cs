namespace TordeLor.Engine
{
	public partial class FinishBlock
	{
		/// <summary>
		/// An empty finish block, as loading creates it before restoring its data.
		/// </summary>
		public FinishBlock() { }
	}
}
