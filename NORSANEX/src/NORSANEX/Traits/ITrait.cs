/*
 * A trait hands out a proxy object through GetTraitProxy.
 */
namespace NORSANEX.Traits {
	public interface ITrait {
		object GetTraitProxy();
	}
}
