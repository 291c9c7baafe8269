/*
 * Swings the object's local position along z between -Height and +Height, with x and y held at
 * zero.
 */
using UnityEngine;

public class FlyDemo : MonoBehaviour
{
	private Transform t;
	private float time = 0;
	public float Speed = 1;
	public float Height = 1;

	void Start ()
	{
		t = this.transform;
	}

	void Update ()
	{
		time += Time.deltaTime;

		float z = Mathf.Cos(time / Speed);
		t.localPosition = new Vector3(0, 0, z * Height);
	}
}
