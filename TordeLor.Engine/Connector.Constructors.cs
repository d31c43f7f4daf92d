/*
 * The constructors of Connector. A connector made for a block takes a new id, unique in the
 * process; ids read from a saved schema move the counter past them, so that connectors added
 * afterwards never take an id already used in the same group.
 */
using System.Threading;

namespace TordeLor.Engine
{
	public partial class Connector
	{
		private static int lastId;

		/// <summary>
		/// A connector of the given type with no block and id 0, as loading creates it.
		/// </summary>
		public Connector(ConnectorType type)
		{
			this.type = type;
		}

		public Connector(BaseBlock block, ConnectorType type)
		{
			this.type = type;
			this.id = Interlocked.Increment(ref lastId);
			this.block = block;
		}

		/// <summary>
		/// Keeps new ids above one that was loaded.
		/// </summary>
		internal static void ReserveId(int id)
		{
			int last;
			while ((last = lastId) < id && Interlocked.CompareExchange(ref lastId, id, last) != last)
			{
			}
		}
	}
}
