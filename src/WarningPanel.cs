/*
 * Message panel whose Ok button hides it; Show displays the panel and sets its text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WarningPanel : Panel {
	public Button OkButton;
	public TextMeshProUGUI Text;

	public override void Start() {
		OkButton.onClick.AddListener(Hide);
	}

	public void Show(string message) {
		base.Show();
		Text.text = message;
	}
}
