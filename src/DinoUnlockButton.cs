/*
 * A world-space HUD button placed over the housing that buys a dino. UpdateState shows it only
 * while the first dino's upgrade can be bought, shows the tutorial when no dinos are owned, and
 * refreshes the price text. Once the game is ready, Update repositions it each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DinoUnlockButton : BuildingHUDBase
{
    public Button Button;
    public TextSource DinoCost;
    public Vector3 Offset;

    public GameObject Tutorial;

    public override void Start()
    {
        base.Start();

        Button.onClick.AddListener(Game.Instance.BuyDino);
    }

    protected override void Update()
    {
        base.Update();
        if (!Game.Instance.Ready)
            return;

        Position(Game.Instance.World.Housing.transform.position + Offset);
    }

    public void UpdateState()
    {
        var canBuy = Game.Instance.Incremental.CanBuy(Dinos.List[0].IncrementalUpgrade);
        if (canBuy)
        {
            if (!Visible)
                Show();

            Tutorial.SetActive(Game.Instance.Incremental.DinosTotal == 0);

            // Calling Update directly places the button at once instead of waiting a frame.
            Update();
            var price = Game.Instance.Incremental.GetPrice(Dinos.List[0].IncrementalUpgrade);
            DinoCost.SetString("Currency", GuiHelper.CurrencySprite(price.Currency));
            DinoCost.SetBigNum("Amount", price.Amount);
            DinoCost.Apply();
        }
        else
        {
            if (Visible)
                Hide();
        }
    }
}
