/*
 * Generic component base that gives one instance per type: Instance returns the cached object,
 * otherwise finds one in the scene, otherwise creates a hidden GameObject holding a new T; Awake
 * registers the first instance, keeps it across scene loads and destroys later duplicates.
 */
using UnityEngine;

public class UnitySingleton<T> : MonoBehaviour where T : Component
{
    private static T _Instance;

    public static T Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType(typeof(T)) as T;
                if (_Instance == null)
                {
                    // Create
                    var singleton = new GameObject();
                    // HideAndDontSave keeps the created object out of the hierarchy and out of
                    // saved scenes.
                    singleton.hideFlags = HideFlags.HideAndDontSave;
                    _Instance = singleton.AddComponent(typeof(T)) as T;
                }
            }

            return _Instance;
        }
    }

    public virtual void Awake()
    {
        // The first instance to Awake is registered and persists across loads; a later one is
        // destroyed.
        if (_Instance == null)
        {
            // The cast gives null if the subclass is not a T, leaving Instance unset.
            _Instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
        else if (_Instance != this)
            Destroy(gameObject);
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
