
using UnityEngine;
using UnityEngine.UI;

// This panel is shown to the player when he starts bartering for the first time
public class BarteringTutorial : Panel
{
	public Button OkButton;

	public override void Start()
	{
		base.Start();
		OkButton.onClick.AddListener(Pop);
	}

	public override bool HandlesBackButton
	{
		get
		{
			return true;
		}
	}

	public override void OnBackButton()
	{
		Pop();
	}
}
