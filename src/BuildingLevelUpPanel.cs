
/*
 * Plays a building level-up sequence. Push hands the world camera to a camera under the building
 * and starts two timers: one switches the building to its new level iteration after
 * TimeToChangeBuilding, the other plays the site upgrade after TimeToSiteUpgrade. Tapping the
 * background or hiding the panel stops any timer still pending and applies the iteration at once.
 * PlayTimeline is virtual, so subclasses can replace the site upgrade.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BuildingLevelUpPanel : Panel
{
    public Button CloseButton;
    public Button BackgroundButton;
    protected BuildingSite site;
    BuildingBehaviour buildingBehaviour;
    public float TimeToChangeBuilding;
    public float TimeToSiteUpgrade;
    /// <summary>
    /// Coroutine handles are kept so StopCoroutine can cancel them; each is nulled once stopped.
    /// </summary>
    IEnumerator changeBuildingCoroutine;
    IEnumerator siteUpgradeCoroutine;

    public override void Start()
    {
        base.Start();
        CloseButton.onClick.AddListener(Pop);
        // A background tap jumps the intro animation to its end and skips both waits.
        BackgroundButton.onClick.AddListener(() => 
        {
            if(IsPlaying)
            {
                Sample("Intro", 1.0f);
            }

            if(changeBuildingCoroutine!=null)
            {
                StopCoroutine(changeBuildingCoroutine);
                changeBuildingCoroutine = null;
            }

            if (siteUpgradeCoroutine != null)
            {
                StopCoroutine(siteUpgradeCoroutine);
                siteUpgradeCoroutine = null;
            }

            if (buildingBehaviour)
            {
                buildingBehaviour.UpdateLevelIteration();
            }
        });
    }

    public virtual void Push(BuildingBehaviour buildingBehaviour, BuildingSite site)
    {
        Push();
        this.buildingBehaviour = buildingBehaviour;
        this.site = site;

        Camera camera = buildingBehaviour.GetComponentInChildren<Camera>();
        Game.Instance.WorldCamera.CustomFollow = camera;
        // Moves the audio listener 100 units back along its local z-axis while the panel shows.
        Game.Instance.WorldCamera.AudioListener.transform.localPosition = Vector3.back * 100;

        StartCoroutine(changeBuildingCoroutine = ChangeBuildingCoroutine());
        StartCoroutine(siteUpgradeCoroutine = SiteUpgradeCoroutine());
    }



    IEnumerator ChangeBuildingCoroutine()
    {
        yield return new WaitForSeconds(TimeToChangeBuilding);
        if (buildingBehaviour)
        {
            buildingBehaviour.UpdateLevelIteration();
        }
    }



    IEnumerator SiteUpgradeCoroutine()
    {
        yield return new WaitForSeconds(TimeToSiteUpgrade);
        PlayTimeline();
    }

    public virtual void PlayTimeline()
    {
        site.PlayUpgrade();
    }

    public override void Hide()
    {
        base.Hide();
        // Hiding returns the world camera to its normal follow.
        Game.Instance.WorldCamera.CustomFollow = null;

        if (changeBuildingCoroutine != null)
        {
            StopCoroutine(changeBuildingCoroutine);
            changeBuildingCoroutine = null;
        }

        if (siteUpgradeCoroutine != null)
        {
            StopCoroutine(siteUpgradeCoroutine);
            siteUpgradeCoroutine = null;
        }

        if (buildingBehaviour)
        {
            buildingBehaviour.UpdateLevelIteration();
        }
    }
}
