/*
 * Gives each derived type T one lazily created instance. The first read of Instance builds it with
 * new T(), and every later read returns that same object.
 */
using UnityEngine;

public abstract class SA_NonMonoSingleton< T > where T : SA_NonMonoSingleton<T>, new() {
	private static T _Instance;

	protected SA_NonMonoSingleton() {
	}

	public static T Instance {
		get {
			if( _Instance == null ) {
				_Instance = new T();
			}

			return _Instance;
		}
	}
}
