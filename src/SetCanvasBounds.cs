/*
 * Keeps a panel's anchors matching Screen.safeArea, reapplying only when the area changes.
 */
using UnityEngine;

/// <summary>
/// Set Canvas Bounds
/// </summary>
public class SetCanvasBounds : MonoBehaviour 
{
	public RectTransform panel;

	/// <summary>
	/// Zero rect, so the first Update applies any non-empty safe area.
	/// </summary>
	Rect lastSafeArea = new Rect(0,0,0,0);

	void Start () 
	{
	}

	/// <summary>
	/// Example: area (0,100) size 1080x1800 on 1080x2000 gives anchors (0,0.05) to (1,0.95).
	/// </summary>
	void ApplySafeArea(Rect area)
	{
		var anchorMin = area.position;
		var anchorMax = area.position + area.size;

		anchorMin.x /= Screen.width;
		anchorMin.y /= Screen.height;

		anchorMax.x /= Screen.width;
		anchorMax.y /= Screen.height;

		panel.anchorMin = anchorMin;
		panel.anchorMax = anchorMax;

		lastSafeArea = area;
	}

	void Update()
	{
		Rect safeArea = Screen.safeArea;

		if (safeArea != lastSafeArea)
			ApplySafeArea (safeArea);
	}
}
