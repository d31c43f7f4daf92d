/*
 * Maps a Runner value to a concrete runner through the static Create factory; callers then pass
 * their input to Run.
 */
using TordeLor.Common;

namespace TordeLor.Engine
{
	public abstract class BaseRunner
	{
		public abstract void Run(object data);

	    public static BaseRunner Create(Runner runner)
	    {
            BaseRunner result = null;
		    // Only CommandLine yields an instance. SqlQuery, NetScriptCs, NetScriptVb and any
		    // other value leave result null, so callers must check for null.
		    switch (runner)
		    {
                case Runner.CommandLine:
					result = new CommandLineRunner();
                    break;

                    case Runner.SqlQuery:
                    break;

                    case Runner.NetScriptCs:
                    break;

                    case Runner.NetScriptVb:
                    break;
		    }
            return result;
	    }
	} // End of the BaseRunner Class
} // End of the TordeLor.Engine Namespace
