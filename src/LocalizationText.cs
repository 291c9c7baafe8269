/*
 * Each frame sets the sibling Text to the localized value of key, or to key itself when none
 * exists.
 */
using UnityEngine.UI;
using UnityEngine;

public class LocalizationText : MonoBehaviour
{
	public string key = string.Empty;

	private void Update()
	{
		if (!string.IsNullOrEmpty(LocalizationManager.GetInstance.GetValue(key)))
		{
			this.GetComponent<Text>().text = LocalizationManager.GetInstance.GetValue(key);
		}
		else
		{
			this.GetComponent<Text>().text = key;
		}
	}
}
