
/*
 * Generate tears down all HUDs and rebuilds them from the world's building sites. Every
 * incremental change then refreshes each stats HUD, each exchange HUD and the dino unlock button.
 * GetBuildingHud lets other views find a building's stats HUD by reference, returning null when
 * none exists.
 */
using System.Collections.Generic;
using UnityEngine;

// A scene containing HUDs attached to each of your buildings,
// displaying the production information and the level up button.
// This scene will move when the camera moves.
public class BuildingHUDPanel : Panel
{
	public BuildingHUDStats StatsTemplate;
	public BuildingHUDExchange ExchangeTemplate;
	public DinoUnlockButton DinoUnlockButton;
	private List<BuildingHUDStats> huds = new List<BuildingHUDStats>();
	private List<BuildingHUDExchange> exchanges = new List<BuildingHUDExchange>();

	public override void Start()
	{
		base.Start();
		// Templates are hidden; Generate clones them, parented beside the template.
		StatsTemplate.gameObject.SetActive(false);
		ExchangeTemplate.gameObject.SetActive(false);
	}

	public void Generate()
	{
		// Unsubscribing first keeps repeated Generate calls from registering UpdateState more than
		// once.
		Game.Instance.Incremental.OnChange -= UpdateState;
		Game.Instance.Incremental.OnChange += UpdateState;

		for (int i = 0; i < huds.Count; i++)
		{
			GameObject.Destroy(huds[i].gameObject);
		}
		huds.Clear();

		for (int i = 0; i < exchanges.Count; i++)
		{
			GameObject.Destroy(exchanges[i].gameObject);
		}
		exchanges.Clear();

		BuildingSite lastSite = null;
		for (int i = 0; i < Game.Instance.World.BuildingSites.Length; i++)
		{
			BuildingSite site = Game.Instance.World.BuildingSites[i];
			BuildingType type = BuildingTypes.ByName(site.BuildingType);
			Building building = Game.Instance.Incremental.GetBuildingOfType(type);

			if (building != null)
			{
				GameObject instance = GameObject.Instantiate(StatsTemplate.gameObject, StatsTemplate.transform.position, StatsTemplate.transform.rotation, StatsTemplate.transform.parent);
				instance.SetActive(true);
				instance.GetComponent<BuildingHUDStats>().Setup(site, building);
				huds.Add(instance.GetComponent<BuildingHUDStats>());
				// Exchanges are made only for sites that have a building and only when bartering
				// is on. The current site is the source and the preceding site is the target.
				if (lastSite != null && Game.Instance.Incremental.UseBartering)
				{
					GameObject exInstance = GameObject.Instantiate(ExchangeTemplate.gameObject, ExchangeTemplate.transform.position, ExchangeTemplate.transform.rotation, ExchangeTemplate.transform.parent);
					exInstance.SetActive(true);
					exInstance.GetComponent<BuildingHUDExchange>().Setup(site, lastSite);
					exchanges.Add(exInstance.GetComponent<BuildingHUDExchange>());
				}
			}

			// Updated for every site, with or without a building, so the target is always the
			// immediately preceding site in the array.
			lastSite = site;
		}
	}

	public BuildingHUDStats GetBuildingHud(Building building)
	{
		for (int i = 0; i < huds.Count; i++)
		{
			if (huds[i].Building == building)
			{
				return huds[i];
			}
		}

		return null;
	}

	void UpdateState()
	{
		for (int i = 0; i < huds.Count; i++)
		{
			huds[i].UpdateState();
		}
		for (int i = 0; i < exchanges.Count; i++)
		{
			exchanges[i].UpdateState();
		}
		this.DinoUnlockButton.UpdateState();
	}
}
