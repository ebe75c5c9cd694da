using System.Collections.Generic;

namespace NORSANEX {

	public class Notification {

		readonly string _Name;
		readonly BasicObject _Sender;
		readonly Dictionary<string, BasicObject> _Infos;

		/// <summary>
		/// A null infos is kept as an empty dictionary, so infos() never returns null.
		/// </summary>
		public Notification(string name, BasicObject sender, Dictionary<string, BasicObject> infos) {
			_Name = name;
			_Sender = sender;
			_Infos = infos ?? new Dictionary<string, BasicObject>();
		}

		public string name() {
			return _Name;
		}

		public BasicObject sender() {
			return _Sender;
		}

		public Dictionary<string, BasicObject> infos() {
			return _Infos;
		}

	}

}
