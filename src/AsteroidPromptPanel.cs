
/*
 * Confirms a prestige, showing the earnings percent from the prestige points generated so far and
 * turning on a dedicated camera while visible. Both hide paths turn that camera off only when the
 * game is ready and the camera still exists.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// Shows a prompt to prestige your asteroid to get prestige points
// which gives you permenant boosts to earnings.
public class AsteroidPromptPanel : Panel
{
	public Button YesButton;
	public Button NoButton;
	public TextSource PromptText;

	public override void Start()
	{
		base.Start();
		YesButton.onClick.AddListener(Prestige);
		NoButton.onClick.AddListener(Hide);
	}

	public override void ShowInstant()
	{
		base.ShowInstant();

		double percent = Game.Instance.Incremental.MultiplierForPrestigePoints(Game.Instance.Incremental.PrestigePointsGenerated).Value;
		// Rounded to two decimals, so 12.3456 is shown as 12.35.
		PromptText.SetString("Percent", Math.Round(percent, 2).ToString());
		PromptText.Apply();

		Game.Instance.World.AsteroidPromptCamera.SetActive(true);
	}

	public override void Hide()
	{
		if (Game.Instance.Ready && Game.Instance.World.AsteroidPromptCamera != null)
		{
			Game.Instance.World.AsteroidPromptCamera.SetActive(false);
		}
		base.Hide();
	}

	public override void HideInstant()
	{
		base.HideInstant();

		if (Game.Instance.Ready && Game.Instance.World.AsteroidPromptCamera != null)
		{
			Game.Instance.World.AsteroidPromptCamera.SetActive(false);
		}
	}

	void Prestige()
	{
		// Hides first, which also turns off the prompt camera, then performs the prestige.
		this.Hide();
		Game.Instance.DoPrestige();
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
		Hide();
	}
}
