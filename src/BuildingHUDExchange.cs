
/*
 * A bartering button placed over a target site that converts the source building's generated
 * currency into the target's. A click moves a tenth of the source balance, and taps move the
 * source HUD's exchange effects onto the target HUD and play them. UpdateState disables the button
 * when the source balance is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingHUDExchange : BuildingHUDBase
{
	private BuildingBehaviour sourceBehaviour;
	private BuildingBehaviour targetBehaviour;

	public RepeatButton Button;

	private BuildingSite siteTarget;

	private float lastClick;
	private IncrementalAmount lastAmount;

	public void Setup(BuildingSite siteSource, BuildingSite siteTarget)
	{
		this.siteTarget = siteTarget;

		this.sourceBehaviour = siteSource.GetComponentInChildren<BuildingBehaviour>();
		this.targetBehaviour = siteTarget.GetComponentInChildren<BuildingBehaviour>();

		// Listeners are added without removal, so each further Setup call adds another handler.
		this.Button.onClick.AddListener(ButtonClick);
		this.Button.FirstTap += OnTap;
		this.Button.RepeatTap += OnTap;

		Update();
	}

	protected override void Update()
	{
		base.Update();

		if (!Game.Instance.Ready)
		{
			return;
		}

		Position(this.siteTarget.ExchangePivot.position);
	}

	private void ButtonClick()
	{

		float fraction = 0.1f;

		IncrementalCurrency source = sourceBehaviour.Building.GenerationCurrency(Game.Instance.Incremental);
		IncrementalCurrency target = targetBehaviour.Building.GenerationCurrency(Game.Instance.Incremental);

		IncrementalAmount sourceAmount = Game.Instance.Incremental.GetAmount(source);
		if (sourceAmount.Amount == 0)
		{
			return;
		}

		IncrementalAmount exchange = sourceAmount;

		// Clicks within 0.2 seconds reuse the previous amount instead of recomputing a tenth of
		// the shrinking balance.
		if (Time.time - lastClick < 0.2f)
		{
			exchange = lastAmount;
		}
		else
		{
			// A tenth rounded down, never below 1: 57 gives 5, and 3 gives 1.
			exchange.Amount = BigNum.Max((exchange.Amount * fraction).Floor(), 1);
		}

		// Capping at the current balance keeps a reused amount from exceeding what is left.
		exchange.Amount = BigNum.Min(exchange.Amount, sourceAmount.Amount);

		Game.Instance.Incremental.Exchange(exchange, target);

		lastClick = Time.time;
		lastAmount = exchange;
	}

	public void UpdateState()
	{
		IncrementalCurrency source = sourceBehaviour.Building.GenerationCurrency(Game.Instance.Incremental);
		IncrementalAmount sourceAmount = Game.Instance.Incremental.GetAmount(source);
		Button.interactable = sourceAmount.Amount > 0;
	}

	private void OnTap()
	{
		if (this.sourceBehaviour == null || this.targetBehaviour == null)
		{
			return;
		}

		BuildingHUDStats sourceHud = Gui.Views.BuildingStats.GetBuildingHud(this.sourceBehaviour.Building);
		BuildingHUDStats targetHud = Gui.Views.BuildingStats.GetBuildingHud(this.targetBehaviour.Building);
		IncrementalCurrency source = sourceBehaviour.Building.GenerationCurrency(Game.Instance.Incremental);
		if (Game.Instance.Incremental.GetAmount(source).Amount > 0)
		{
			this.UpdateExchangeTargets(sourceHud, targetHud);
			sourceHud.ExchangeTap.Play();
		}
	}

	void UpdateExchangeTargets(BuildingHUDStats source, BuildingHUDStats target)
	{
		// Moves each exchange effect object of the source HUD to the target HUD's ExchangeTarget
		// position before the tap effect plays.
		for (int i = 0; i < source.ExchangeSources.Length; i++)
		{
			var exchangeSource = source.ExchangeSources[i];
			exchangeSource.transform.position = target.ExchangeTarget.transform.position;
		}
	}
}
