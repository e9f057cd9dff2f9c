/*
 * Shows either the current mission or its pending reward. It subscribes to MissionsManager events
 * once the game is ready, and hides itself when missions run out or a reward is claimed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MissionsMenuPanel : Panel
{
    public Button CloseButton;
    public GameObject missionContainer;
    public TextSource missionContent;

    public GameObject rewardContainer;
    public TextSource rewardContent;
    public Button claimRewardButton;

    public override void Start()
    {
        base.Start();

        Game.Instance.StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        while (!Game.Instance.Ready)
            yield return null;

        MissionsManager.Inst.onNewMission += UpdateMissionContent;
        MissionsManager.Inst.onMissionOver += UpdateMissionContent;
        MissionsManager.Inst.onMissionsEnd += Hide;
        MissionsManager.Inst.onClaimedReward += (mission) => { Hide(); };

        // Sets the starting state, because the events only report later changes.
        if (MissionsManager.Inst.HasMissions())
            UpdateMissionContent(MissionsManager.Inst.CurrentMission);
        else
            Hide();

        CloseButton.onClick.AddListener(Hide);
        claimRewardButton.onClick.AddListener(ClaimReward);
    }

    public void UpdateMissionContent(Mission aMission)
    {
        // PendingReward decides which of the two containers is visible. Both text sources are
        // filled either way.
        if (MissionsManager.Inst.PendingReward)
        {
            rewardContainer.SetActive(true);
            missionContainer.SetActive(false);
        }
        else
        {
            rewardContainer.SetActive(false);
            missionContainer.SetActive(true);
        }

        aMission.SetRewardTextSource(rewardContent);
        aMission.SetTextSource(missionContent);
    }

    public void ClaimReward()
    {
        // Plays the "Reward" animation before claiming. The onClaimedReward handler above hides
        // the panel if that event is raised.
        Play("Reward", null);
        MissionsManager.Inst.ClaimReward();
    }
}
