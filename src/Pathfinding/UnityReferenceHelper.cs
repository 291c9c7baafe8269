using UnityEngine;


namespace Pathfinding {
	/** Helper class to store a reference to the AstarPath object in the scene.
	 * This is used to make it easier for scripts to find the AstarPath object. When using
	 * FindObjectOfType, a slow Object.FindObjectsOfType call had to be done which can be slow
	 * on large scenes.
	 *
	 * This helper class also stores an unique ID which ensures that #AstarData can be serialized correctly when
	 * the scene is saved as well as providing a nice iconized display for the AstarPath object in the scene.
	 *
	 * \astarpro
	 * \see #Pathfinding.AstarData.FindAstarPath
	 */
	[ExecuteInEditMode]
	[HelpURL("http://arongranberg.com/astar/docs/class_pathfinding_1_1_unity_reference_helper.php")]
	public class UnityReferenceHelper : MonoBehaviour {
		
		[HideInInspector]
		[SerializeField]
		private string guid;
		
		public string GetGUID () {
			return guid;
		}
		
		/// <summary>
		/// Awake runs the same check as Reset. Because of ExecuteInEditMode this also happens in
		/// the editor, both when the component is added and when a scene is loaded.
		/// </summary>
		public void Awake () {
			Reset ();
		}
		
		public void Reset () {
			// Generate a new GUID if there is none set or ther is another UnityReferenceHelper in the scene with the same GUID
			if (string.IsNullOrEmpty (guid)) {
				guid = Pathfinding.Util.Guid.NewGuid ().ToString ();
				Debug.Log ("Created new GUID - " + guid);
			} else {
				// Only this object's GUID is replaced, and only on the first clash it finds. The
				// other helper keeps its value.
				foreach (UnityReferenceHelper urh in ((UnityReferenceHelper[])FindObjectsOfType (typeof(UnityReferenceHelper)))) {
					if (urh != this && guid == urh.guid) {
						guid = Pathfinding.Util.Guid.NewGuid ().ToString ();
						Debug.Log ("Created new GUID - " + guid);
						break;
					}
				}
			}
		}
	}
}
