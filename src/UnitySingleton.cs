using UnityEngine;

public class UnitySingleton<T> : MonoBehaviour where T : Component
{
    private static T _Instance;

    public static T Instance
    {
        get
        {
            // Lookup order is the cached instance, then a scene search, then a new hidden object.
            if (_Instance == null)
            {
                _Instance = FindObjectOfType(typeof(T)) as T;
                if (_Instance == null)
                {
                    // Create
                    var singleton = new GameObject();
                    // The created object is kept out of the hierarchy and out of saved scenes.
                    singleton.hideFlags = HideFlags.HideAndDontSave;
                    _Instance = singleton.AddComponent(typeof(T)) as T;
                }
            }

            return _Instance;
        }
    }

    public virtual void Awake()
    {
        // Every instance persists across loads, but only the first to Awake is registered.
        DontDestroyOnLoad(gameObject);
        if (_Instance == null)
            _Instance = this as T;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
