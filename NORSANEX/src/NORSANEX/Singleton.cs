using System;

namespace NORSANEX {

	/// <summary>
	/// The instance is created on first access through T's constructor, public or not.
	/// </summary>
	public abstract class Singleton<T> where T : class {

		static readonly Lazy<T> _Instance = new Lazy<T>(() => (T)Activator.CreateInstance(typeof(T), true));

		public static T Instance {
			get { return _Instance.Value; }
		}

	}

}
