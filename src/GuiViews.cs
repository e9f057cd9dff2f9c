/*
 * Holds scene references to the game's UI panels and merges the hide masks of the panels now on
 * screen into one combined mask.
 */
using UnityEngine;

public class GuiViews : MonoBehaviour
{
	public MainMenuPanel MainMenu;

	public TopBarPanel TopBar;

	public TechListPanel TechList;

	public DinoListPanel DinoList;

	public SettingsPanel Settings;

	public SecretSettingsPanel SecretSettings;

	public DinoUnlockPanel DinoUnlock;

	public BuildingHUDPanel BuildingStats;

	public AsteroidPromptPanel AsteroidPrompt;

	public StartTutorialPanel StartTutorial;

	public OfflineOfferPanel OfflineOffer;

	public OfflineRewardPanel OfflineReward;

	public ShopPanel Shop;

	public StoreProcessing StoreProcessing;

	public HardCurrencyStore HardCurrencyStore;

	public HardCurrencyPrompt HardCurrencyPrompt;

	public HardCurrencyPurchased HardCurrencyPurchased;

	public HardCurrencyGifted HardCurrencyGifted;

	public AdBoostPanel AdBoost;

	public UfoBonusPanel UfoBonus;

	public BarteringTutorial BarteringTutorial;

	public MoneyTutorial MoneyTutorial;

	public TimewarpPanel Timewarp;

	public RateUsPanel RateUs;

	public SkipPanel Skip;

	public WarningPanel Warning;

	public DinoCameraPanel DinoCamera;

	public DinoPhotoPanel DinoPhoto;

	public BuildingCreatePanel BuildingCreate;

	public BuildingLevelUpPanel BuildingLevelUp;

	public Panel ConfirmExit;

	public AdTimewarpPanel AdTimewarp;

	public MissionsMenuPanel MissionsMenu;

	public PanelMask GlobalHideMask;

	/// <summary>
	/// Only panels placed in this list count toward CurrentHideMask; the named fields above are not
	/// scanned.
	/// </summary>
	public System.Collections.Generic.List<Panel> All = new System.Collections.Generic.List<Panel>();

	public PanelMask CurrentHideMask
	{
		get
		{
			// Starts from the global mask so its flags stay set whatever panels are open.
			PanelMask panelMask = GlobalHideMask;
			for (int i = 0; i < All.Count; i++)
			{
				Panel panel = All[i];
				// Panels still visible but already hiding add nothing; e.g. an empty global mask
				// with two open panels hiding A and B gives A|B.
				if (panel.Visible && !panel.Hiding)
				{
					panelMask |= panel.HidesMask;
				}
			}
			return panelMask;
		}
	}
}
