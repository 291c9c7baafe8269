/*
 * Shows a message whose localization key is copied from gameMessageContent on each enable; the OK
 * button closes it.
 */
using UnityEngine;

public class MessageView : MonoBehaviour {

	public LocalizationText localizationText;

    private void OnEnable()
    {
		localizationText.key = GameManager.Instance.gameMessageContent;
    }

    public void OnYesButton() {
        AudioManager.Main.PlayButtonSound();
        gameObject.SetActive(false);
    }


}
