/*
 * Declares a contract for getting, setting and comparing an object's opaque state values.
 */
namespace RennoTra.QuickTranslate {
	public interface IBackManClient {
		object State {
			get;
			set;
		}

		bool IsEqual(object state1, object state2);
	}

}
