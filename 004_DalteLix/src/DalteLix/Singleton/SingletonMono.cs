using UnityEngine;

namespace DalteLix.Singleton
{
	/// <summary>
	/// One component of its kind in the scenes, reached through <see cref="instance"/>. It is looked
	/// up on first use (inactive objects included, since a singleton may switch its own object off)
	/// and looked up again once the one found is destroyed.
	/// </summary>
	public abstract class SingletonMono<T> : MonoBehaviour where T : SingletonMono<T>
	{
		static T _instance;

		public static T instance {
			get {
				if (_instance == null) {
					_instance = FindAnyObjectByType<T>(FindObjectsInactive.Include);
				}
				return _instance;
			}
		}
	}
}
