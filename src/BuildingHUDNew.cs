
/*
 * A build button for a site's building type that shows the type's price and enables itself only
 * when it can be bought, refreshing on every incremental change. Pressing it buys the upgrade,
 * spawns the building, rebuilds the building HUDs and reports the build to achievements.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuildingHUDNew : MonoBehaviour
{
	public TextSource BuildTitle;
	public TextSource BuildCost;
	public Button BuildButton;
	TextMeshProUGUI HitBox;
	public BuildingSite Site;
	public BuildingType BuildingType;

	Image BuildButtonImage;

	public void Setup(BuildingSite site, BuildingType type)
	{
		this.Site = site;
		this.BuildingType = type;

		// Removing before adding, here and for OnChange, keeps repeated Setup calls from stacking
		// handlers.
		this.BuildButton.onClick.RemoveListener(Build);
		this.BuildButton.onClick.AddListener(Build);
		this.BuildTitle.SetString("Title", this.BuildingType.DisplayName.ToUpper());

		UpdateState();

		Game.Instance.Incremental.OnChange -= UpdateState;
		Game.Instance.Incremental.OnChange += UpdateState;
	}

	void UpdateState()
	{
		if (!Game.Instance.Ready)
		{
			return;
		}

		if (this.Site == null)
		{
			return;
		}

		IncrementalAmount cost = Game.Instance.Incremental.GetPrice(this.BuildingType.IncrementalUpgrade);

		this.BuildCost.SetBigNum("Amount", cost.Amount);
		this.BuildCost.SetString("Currency", GuiHelper.CurrencySprite(cost.Currency));

		this.BuildButton.interactable = Game.Instance.Incremental.CanBuy(this.BuildingType.IncrementalUpgrade);
		if (this.BuildButtonImage == null)
		{
			this.BuildButtonImage = BuildButton.GetComponent<Image>();
		}
		// Raycast targets follow interactability so a disabled button's image and text don't catch
		// touches. Both components are looked up once and cached.
		BuildButtonImage.raycastTarget = this.BuildButton.interactable;
		if (this.HitBox == null)
		{
			this.HitBox = BuildButton.GetComponentInChildren<TextMeshProUGUI>();
		}
		this.HitBox.raycastTarget = this.BuildButton.interactable;
	}

	void Build()
	{
		if (!Game.HasInstance() || !Game.Instance.Ready)
		{
			return;
		}

		if (this.Site == null)
		{
			return;
		}

		Game.Instance.Incremental.Buy(this.BuildingType.IncrementalUpgrade);
		Game.Instance.World.SpawnBuilding(BuildingType.Name);
		Gui.Views.BuildingStats.Generate();

		Achievements.AchievementManager.Instance.NotifyBuild(BuildingType);
	}
}
