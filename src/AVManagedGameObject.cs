using UnityEngine;


/// <summary>
/// Plain wrapper that caches a GameObject and its Transform so callers avoid repeated component
/// lookups.
/// </summary>
public class AVManagedGameObject
{
	private GameObject	m_CachedGameObject	= null;
	private Transform	m_CachedTransform	= null;
	private GameObject	m_PrefabObjectReference = null;
	private bool		m_ActiveInScene		= false;
	
	/// <summary>
	/// cachedGameObject is marked private to ensure that any .gameObject 
	/// reference goes through the managedGameObject
	/// </summary>
	/// <param name="gObj">GameObject to cache</param>
	public AVManagedGameObject ( GameObject gObj )
	{
		// Fields are always null in the constructor, so both branches always run; a null gObj
		// throws when its transform is read.
		if(m_CachedGameObject == null)
		{
			m_CachedGameObject = gObj;
		}
		if(m_CachedTransform == null)
		{
			m_CachedTransform = m_CachedGameObject.transform;
		}
	}
	
	
	/// <summary>
	/// get/set the prefab object used to instantiate this GO
	/// </summary>
	/// <value>The prefab associated with the gameObject</value>
	public GameObject prefab
	{
		get
		{
			return m_PrefabObjectReference;
		}
		set
		{
			m_PrefabObjectReference = value;
		}
	}
	
	
	/// <summary>
	/// get/set the activeInScene property; activeInScene value should match active status of the asset in the scene
	/// </summary>
	/// <value><c>true</c> if is active in scene; otherwise, <c>false</c>.</value>
	public bool activeInScene
	{
		// Only a stored flag; nothing here syncs it with the real active state, so callers must
		// keep it matching.
		get
		{
			return m_ActiveInScene;
		}
		set
		{
			m_ActiveInScene = value;
		}
	}
	
	
	/// <summary>
	/// return the cached GameObject
	/// </summary>
	/// <value>The gameObject</value>
	public GameObject gameObject
	{
		get
		{
			return m_CachedGameObject;
		}
	}
	
	
	/// <summary>
	/// return the cached transform
	/// </summary>
	/// <value>The transform.</value>
	public Transform transform
	{
		get
		{
			return m_CachedTransform;
		}
	}
	
	
	/// <summary>
	/// get/set the name of the associated gameObject
	/// </summary>
	/// <value>The name of the game object.</value>
	public string name
	{
		get
		{
			return m_CachedGameObject.name;
		}
		set
		{
			m_CachedGameObject.name = value;
		}
	}
	
}
