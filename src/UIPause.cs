/*
 * Pause screen that lists the active missions as quest rows in a scroll view and lets a finished
 * one be claimed. Show activates the panel, grows the pool of UIQuestEntry rows, fills them from
 * MissionController.ActivedMission and shows a full-screen ad view. Each created row gets a back
 * reference to this screen, and FinishMission maps a row's slot back to the mission at the same
 * list index. Rows are only hidden, never destroyed, so the questEntrys array only grows.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPause : MonoBehaviour
{

	public UIPanel uiPanel;

	public Transform firstItemPos;

	public Vector2 itemPosOffset;

	public GameObject prefabItem;

	public UIScrollView itemScrollView;

	public UIQuestEntry[] questEntrys;

	public GameObject btSkip;

	public void Show ()
	{
		// During the tutorial the skip button is hidden while paused, and Hide turns it back on.
		if(MonoInstance<World>.instance.isTutorial)
		{
			NGUITools.SetActive (btSkip, false);
		}
		NGUITools.SetActive (gameObject, true);
		InstanceItems();
		RefreshQuests();
		Platform.ShowFeatureView(Platform.ScreenType.Pause);
		itemScrollView.ResetPosition();
		MonoInstance<GameSceneController>.instance.adDisplayManager.ShowFullScreenAd(false);
	}
	
	public void Hide ()
	{
		if(MonoInstance<World>.instance.isTutorial)
		{
			NGUITools.SetActive (btSkip, true);
		}
			NGUITools.SetActive (gameObject, false);
			Platform.CloseFeatureView();
			MonoInstance<GameSceneController>.instance.adDisplayManager.ShowFullScreenAd(false);
	}

	private void InstanceItems()
	{
		List<TopologyNode> nodes = MonoInstance<MissionController>.instance.ActivedMission;
		if(nodes == null)
			return;
		// The pool grows only when it has fewer rows than missions, so repeated Show calls reuse
		// the existing rows.
		if(questEntrys == null || questEntrys.Length<nodes.Count)
		{
			int currentLength = 0;
			if(questEntrys != null)
				currentLength = questEntrys.Length;
			// Capacity rounds up to a multiple of three strictly above the mission count: 4
			// missions give (4/3+1)*3 = 6 rows, and 3 missions also give 6.
			UIQuestEntry[] newArray = new UIQuestEntry[(nodes.Count/3+1) * 3];
			for(int i=0; i<newArray.Length; i++)
			{
				if(i<currentLength)
				{
					newArray[i] = questEntrys[i];
				}
				else
				{
					GameObject item = NGUITools.AddChild(itemScrollView.gameObject, prefabItem);
					// Only the y offset is scaled by the slot index; the x offset is the same
					// fixed shift for every row.
					item.transform.localPosition = firstItemPos.localPosition + new Vector3(itemPosOffset.x, itemPosOffset.y*i, 0);
					newArray[i] = item.GetComponent<UIQuestEntry>();
					newArray[i].uiPause = this;
					item.name = "item" + i;
				}
			}
			questEntrys = newArray;
		}
	}

	public void RefreshQuests()
	{
		List<TopologyNode> nodes = MonoInstance<MissionController>.instance.ActivedMission;
		if(nodes == null)
			return;
		if(questEntrys == null || questEntrys.Length<nodes.Count)
		{
			InstanceItems();
		}
		
		// Slots up to the mission count show the mission at that index, and any extra pooled rows
		// are hidden.
		for(int i=0; i<questEntrys.Length; i++)
		{
			if(i<nodes.Count)
			{
				questEntrys[i].Show(nodes[i].mission.GetDescription(), nodes[i].mission.BonusExperience.ToString(), nodes[i].mission.BonusType, nodes[i].mission.BonusAmount.ToString(), nodes[i].mission.GetProgress(), nodes[i].mission.IsCompleted);
			}
			else
			{
				questEntrys[i].Hide();
			}
		}
		uiPanel.RebuildAllDrawCalls();
	}

	public void FinishMission(UIQuestEntry questEntry)
	{
		MonoInstance<AudioManager>.instance.PlayButtonSound();
		List<TopologyNode> nodes = MonoInstance<MissionController>.instance.ActivedMission;
		int activeCount = 0;
		for(int i=0; i<questEntrys.Length; i++)
		{
			if(questEntrys[i].gameObject.active == true)
			activeCount++;
		}
		// The click is dropped unless the number of visible rows equals the mission count, which
		// keeps slot i lined up with nodes[i].
		if(nodes == null || questEntrys == null || questEntrys.Length<nodes.Count || nodes.Count != activeCount)
			return;
		for(int i=0; i<questEntrys.Length; i++)
		{
			if(questEntrys[i]==questEntry)
			{
				if(i >= nodes.Count)
					return;
				nodes[i].mission.OnFinish();
				return;
			}
		}
	}
}
