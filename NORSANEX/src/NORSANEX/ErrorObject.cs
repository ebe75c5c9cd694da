/*
 * Holds a message string that message() returns unchanged.
 */
namespace NORSANEX {

	public class ErrorObject {

		readonly string _Message;

		public ErrorObject(string message) {
			_Message = message;
		}

		public string message() {
			return _Message;
		}

	}

}
