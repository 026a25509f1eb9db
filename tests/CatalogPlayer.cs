using System;
using DalteLix.Phyla;
using UnityEngine;

namespace Tests
{
	/// <summary>
	/// A player with no save assigned yet, and the catalogue assets a scene would hold, built in code.
	/// </summary>
	public abstract class CatalogPlayer : Player
	{
		protected CatalogPlayer()
		{
			SaveMgr.unloadRuntime();
			SaveMgr.lockSaving(false);
			SaveMgr.setupFileSystem(true);
		}

		protected static T Sign<T>(MetaType meta, string sub) where T : DataSignature
		{
			var sign = ScriptableObject.CreateInstance<T>();
			sign.name = sub;
			EngineLoop.Set(sign, "identity", new TinyIdentity { meta = meta, sub = sub });
			return sign;
		}

		protected static T Book<T>(MetaType meta, params SignatureEncyclopedia[] pages) where T : BookEncyclopedia
		{
			var book = ScriptableObject.CreateInstance<T>();
			book.bookOfMetas = meta;
			EngineLoop.Set(book, "buffPages", pages);
			return book;
		}

		protected static GuardianData Guardian(params BookEncyclopedia[] books)
		{
			var library = ScriptableObject.CreateInstance<SignatureLibrary>();
			library.books = books;
			GuardianData guardian = null;
			EngineLoop.Load(() => {
				guardian = new GameObject("guardian").AddComponent<GuardianData>();
				guardian.library = library;
			});
			return guardian;
		}

		/// <summary>A template in Resources at this path, kept asleep as a prefab is.</summary>
		protected static T Prefab<T>(string path, Action<T> fill = null) where T : Component
		{
			var holder = new GameObject("prefabs");
			holder.SetActive(false);
			var go = new GameObject(path);
			go.transform.SetParent(holder.transform);
			var c = go.AddComponent<T>();
			fill?.Invoke(c);
			Resources.Register(path, go);
			return c;
		}
	}
}
