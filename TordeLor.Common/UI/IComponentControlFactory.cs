/*
 * Creates a component's properties control from an iterator string and a combined switch.
 */
using TordeLor.Common;

namespace TordeLor.Common.UI
{
	public interface IComponentControlFactory
	{
		IComponentPropertiesControl CreateControl(string iterator, bool combined);
	}
}
