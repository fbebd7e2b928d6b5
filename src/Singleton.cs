/*
 * Generic base that gives each component type T a single static instance, which the getter finds
 * lazily with FindObjectOfType or CreateInstance builds on a new GameObject. Static fields are
 * separate for each T, so Singleton<Prefabs> and Singleton<Sounds> share no state.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	
	private static T _instance;
	private static bool applicationIsQuitting;
	private static bool initializedThroughGetter;
	
	public static T instance
	{
		get
		{
			// After the application starts quitting, the getter returns null instead of searching.
			if (applicationIsQuitting){
				return null;
			}
			
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(T)) as T;
				
				if (_instance != null){
					
					initializedThroughGetter = true;
					
					return _instance;
				}else{

					throw new UnityException("Could not find singleton of type: " + typeof(T));
				}
			}
			
			return _instance;
		}
	}
	
	public static void CreateInstance()
	{
		GameObject obj = new GameObject();
		_instance = obj.AddComponent<T>();
		obj.name = typeof(T).ToString();
	}
	
	public static bool HasInstance()
	{
		return _instance != null;
	}
	
	public static void DestroyInstance()
	{
		if (_instance)
		{
			GameObject.Destroy(_instance.gameObject);
		}
	}

	protected virtual void Awake()          
	{
				
		// Destroys only this component, not its GameObject. Once the getter has set the flag, this
		// check no longer destroys anything.
		if(!initializedThroughGetter && _instance != null){
			Destroy(this);
			return;
			
		}
		_instance = GetComponent<T>();
	}
	
	void OnApplicationQuit() {
		applicationIsQuitting = true;
	}
	
}
