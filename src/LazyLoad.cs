/*
 * Keeps GO hidden until TimeDelay seconds after each enable; disabling cancels a pending show and
 * hides GO again.
 */
using UnityEngine;

public class LazyLoad : MonoBehaviour {

	public GameObject GO;

    public float TimeDelay = 0.3f;

    void Awake()
    {
        GO.SetActive(false);
    }

    void LazyEnable()
    {
        GO.SetActive(true);
    }

    private void OnEnable()
    {
        Invoke("LazyEnable", TimeDelay);
    }

    private void OnDisable()
    {
        CancelInvoke("LazyEnable");
        GO.SetActive(false);
    }
}
