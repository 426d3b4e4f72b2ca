/*
 * Runs the mount tab, which pages through the tameable entities in
 * tamedEntityManager.entitiesCanBeTamed. Each page shows either a locked view with the unlock
 * price or an unlocked view with the favorability gauge and a feed slot. selectedPage is the
 * shared index into that array and into pageFlag, tamedEntityModels and the manager's feed
 * controllers; SetSelect changes it and RefreshPage redraws the page. Feeding moves items one at a
 * time between itemPackage and the page's FeedController (currentFeedItem/currentFeedCount), and
 * RevertFeed moves them back. InstanceItems must build the five feed entries before the feed
 * dialog is refreshed. Unlocking goes through a purchase confirmation whose callback checks the
 * page again before unlocking.
 */
using UnityEngine;

public class NewUITabMount : NewUITabBase
{
    /// <summary>
    /// Filled again from World.instance on every Show, like itemPackage, so values set in the
    /// inspector are replaced.
    /// </summary>
    public TamedEntityManager tamedEntityManager;
    public ItemPackage itemPackage;

	public GameObject lockedGroup;
	public GameObject unlockedGroup;
    public UISprite selectedMountFlag;
    public UISprite uiSummoningFavorability;
    public UISprite uiSummoningLackFavorability;
    /// <summary>
    /// Index of the displayed page. Show sets it to -2, and RefreshPage resets any value outside
    /// entitiesCanBeTamed to 0.
    /// </summary>
    public int selectedPage;
    public UIMountPageButtonEvent[] pageFlag;
    public TamedEntityModel[] tamedEntityModels;

	public string feedSpriteName;
    public UISprite imgFeedItem;
    public UILabel txtFeedCount;

    public UISprite imgTameItem;
    public UISprite unlockMoneyType;
    public UILabel unlockPrice;
    public string coinSpriteName;
    public string gemSpriteName;
    
    public UIPanel feedPanel;
    public UIScrollView feedItemList;
    public Transform feedListFirstPos;
    public float feedListOffset;
    public GameObject prefabFeedEntry;
    public GameObject ojDialogFeedList;
    public UIButton pagePrev;
    public UIButton pageNext;
    
    /// <summary>
    /// Five entries built once by InstanceItems. Entry i always stands for feedItemList[i] of the
    /// current page's feed controller.
    /// </summary>
    private NewUIItemPackageEntry[] uiFeedEntrys;
    /// <summary>
    /// Set by the first InstanceItems call so later calls do not add a second set of entries.
    /// </summary>
    private bool hasInstanceItem = false;
    /// <summary>
    /// Tells HandleFeedButtonEvent whether a press opens the dialog or hands one fed item back.
    /// </summary>
    private bool isShowingDialogFeed = false;
    private string errorMessage;

    /// <summary>
    /// Only checked while World.instance.isTutorial is set, where it blocks the feed button
    /// entirely.
    /// </summary>
    public bool forbidFeed = false;

    public UISprite imgSummonBack;
    public UISprite imgFavorBack0;
    public UISprite imgFavorBack1;
    public UISprite imgFavorBack2;

    /// <summary>
    /// Finds where feedID sits in the current page's feedItemList and returns the UI entry at the
    /// same position. Example: with list [12, 7], feedID 7 returns uiFeedEntrys[1]; an ID not in
    /// the list returns null.
    /// </summary>
    public NewUIItemPackageEntry GetFeedEntry(int feedID)
    {
        var feedController = tamedEntityManager.GetFeedController(selectedPage);
        for (int i = 0; i < feedController.feedItemList.Count; i++)
        {
            if (feedController.feedItemList[i] == feedID)
            {
                return uiFeedEntrys[i];
            }
        }
        return null;
    }

    public override void Show()
    {
        tamedEntityManager = World.instance.tamedEntityManager;
        this.itemPackage = World.instance.itemPackage;
        // -2 never matches a valid page, so the SetSelect(selectId) call below cannot take its
        // early return and always redraws.
        selectedPage = -2;
        int selectId = 0;
        // A non-negative selectedEntity means a summoning mount is already chosen, so its flag
        // gets checked. Otherwise every flag is cleared and page 0 opens.
        if(tamedEntityManager.selectedEntity >= 0)
        {
            selectId = tamedEntityManager.selectedEntity;
            SelectSummoningMount();
            
        }
        else
        {
            for (int i = 0; i < pageFlag.Length; i++)
            {
                pageFlag[i].SetUnchecked();
            }
        }
        base.Show();
        // Lock states are set before SetSelect so that the redraw it triggers already sees them.
        RefreshPageFlag();
        SetSelect(selectId);
    }

    public override bool IsLevelLimited()
    {
        return !World.instance.player.skillManager.CanUseMount();  
    }

    public override string GetErrorMessage()
    {
        if (string.IsNullOrEmpty(errorMessage))
        {
            // Built on the first call and cached afterwards.
            errorMessage = string.Format(GlobalStringManager.dict["error_level_limit"], 0);
        }
        return errorMessage;
    }

    public override void InstanceItems()
    {
        if (hasInstanceItem)
        {
            return;
        }

        hasInstanceItem = true;

        // A fixed count of five. RefreshFeedList hides entries past the feed list's length, and
        // list items past the fifth get no entry.
        uiFeedEntrys = new NewUIItemPackageEntry[5];
        for (int i = 0; i < uiFeedEntrys.Length; i++)
        {
            GameObject entryObj = NGUITools.AddChild(feedItemList.gameObject, prefabFeedEntry);
            // Entries are laid out in a row. Example: with feedListOffset 80, entry 2 sits 160
            // units right of feedListFirstPos.
            entryObj.transform.localPosition = feedListFirstPos.localPosition + new Vector3(feedListOffset * i, 0, 0);
            NewUIItemPackageEntry entry = entryObj.GetComponent<NewUIItemPackageEntry>();
            (entry.imgBt.gameObject.AddComponent("UIMountFeedSelectEvent") as UIMountFeedSelectEvent).uiMount = this;
            uiFeedEntrys[i] = entry;
            // Entries start hidden until RefreshFeedList fills them.
            entryObj.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// The first page is guarded by SetSelect disabling pagePrev there.
    /// </summary>
    public void SetSelectPrev()
    {
        AudioManager.instance.PlayButtonSound();
        SetSelect(selectedPage - 1);
    }

    /// <summary>
    /// The last page is guarded by SetSelect disabling pageNext when selectedPage reaches
    /// pageFlag.Length - 1.
    /// </summary>
    public void SetSelectNext()
    {
        AudioManager.instance.PlayButtonSound();
        SetSelect(selectedPage + 1);
    }

    public void SetSelect(int index)
    {
        // Picking the page already shown does nothing, with no sound and no redraw.
        if (index == selectedPage)
        {
            return;
        }

        AudioManager.instance.PlayButtonSound();

        selectedPage = index;

        // Prev is disabled only on page 0, and Next only on the last flag index, so the arrows
        // cannot step past either end.
        if(selectedPage == 0)
        {
            pagePrev.isEnabled = false;
        }
        else
        {
            pagePrev.isEnabled = true;
        }

        if (selectedPage == pageFlag.Length - 1)
        {
            pageNext.isEnabled = false;
        }
        else
        {
            pageNext.isEnabled = true;
        }

        for (int i = 0; i < pageFlag.Length; i++)
        {
            if (i == index)
            {
                pageFlag[i].SetSelected();
            }
            else
            {
                pageFlag[i].SetUnselected();
            }
        }

        // Redraws the new page; this also closes the feed dialog when the page is unlocked.
        RefreshPage();
    }

    public void SelectSummoningMount()
    {
        AudioManager.instance.PlayButtonSound();
        // Stores the displayed page as the summoning mount. The flags then read selectedEntity
        // back, so they show what the manager actually kept.
        tamedEntityManager.SetSelect(selectedPage);
        for (int i = 0; i < pageFlag.Length; i++)
        {
            if (i == tamedEntityManager.selectedEntity)
            {
                pageFlag[i].SetChecked();
            }
            else
            {
                pageFlag[i].SetUnchecked();
            }
        }
        RefreshSelectedMountFlag();
    }

    private void RefreshSelectedMountFlag()
    {
        // The summoning marker appears only while the displayed page is the stored summoning
        // mount.
        if (selectedPage == tamedEntityManager.selectedEntity)
        {
            selectedMountFlag.enabled = true;
        }
        else
        {
            selectedMountFlag.enabled = false;
        }
    }

    public void HandleFeedButtonEvent()
    {
        // During the tutorial with forbidFeed set, the press is ignored before any sound plays.
        if (World.instance.isTutorial && forbidFeed) return;
        AudioManager.instance.PlayButtonSound();
        // First press opens the dialog. A press while it is open returns one fed item to the
        // package and leaves the dialog open.
        if (!isShowingDialogFeed)
        {
            ShowDialogFeed();
        }
        else
        {
            RevertFeed();
        }
    }

    public void HandleAddFeedEvent(NewUIItemPackageEntry itemEntry)
    {
        AudioManager.instance.PlayButtonSound();
        FeedController feedController = tamedEntityManager.GetFeedController(selectedPage);
        // A page without a feed controller cannot be fed, so the dialog is closed.
        if(feedController == null)
        {
            HideDialogFeed();
            return;
        }
        if (isShowingDialogFeed)
        {
            for (int i = 0; i < uiFeedEntrys.Length; i++)
            {
                if (uiFeedEntrys[i] == itemEntry)
                {
                    // Entries past the feed list's length hold no item and are ignored.
                    if (i >= feedController.feedItemList.Count)
                    {
                        return;
                    }
                    SetFeed(feedController, feedController.feedItemList[i]);
                    return;
                }
            }
        }
    }

    private void ShowDialogFeed()
    {
        NGUITools.SetActive(ojDialogFeedList, true);
        isShowingDialogFeed = true;
        RefreshFeedList();
        // Runs after the list is filled so the panel redraws with the new icons and counts.
        feedPanel.RebuildAllDrawCalls();
    }

    public void HideDialogFeed()
    {
        NGUITools.SetActive(ojDialogFeedList, false);
        isShowingDialogFeed = false;
    }

    private void RevertFeed()
    {
        FeedController feedController = tamedEntityManager.GetFeedController(selectedPage);
        if (feedController == null)
        {
            HideDialogFeed();
            return;
        }
        // Nothing to return when the slot is empty (item -1 or count 0).
        if (feedController.currentFeedItem < 0 || feedController.currentFeedCount < 1)
        {
            return;
        }

        // The count drops only after the package reports it accepted the item; when it takes none,
        // the slot stays as it was.
        if (itemPackage.AddItem(feedController.currentFeedItem, 1) < 1)
        {
            return;
        }
        --feedController.currentFeedCount;
        RefreshFeedList();
        if(feedController.currentFeedCount == 0)
        {
            // An emptied slot goes back to -1, which RefreshFeed draws as the default feed sprite.
            feedController.currentFeedItem = -1;
        }
        RefreshFeed();
    }

    private void RefreshFeedList()
    {
        FeedController feedController = tamedEntityManager.GetFeedController(selectedPage);
        if (feedController == null)
        {
            HideDialogFeed();
            return;
        }
        for (int i = 0; i < uiFeedEntrys.Length; i++)
        {
            // Visible entries show the item's icon and how many the package holds. Example: list
            // length 2 leaves entries 2 to 4 hidden.
            if (i < feedController.feedItemList.Count)
            {
                uiFeedEntrys[i].gameObject.SetActiveRecursively(true);
                // spriteNames is indexed by item ID.
                uiFeedEntrys[i].imgBt.spriteName = UIItemIconFactory.instance.spriteNames[feedController.feedItemList[i]];
                uiFeedEntrys[i].txtNum.text = itemPackage.GetItemCount(feedController.feedItemList[i]).ToString();
            }
            else
            {
                uiFeedEntrys[i].gameObject.SetActiveRecursively(false);
            }
        }
    }

    /// <summary>
    /// Moves one itemID from the package into the feed slot; does nothing if the package has none.
    /// </summary>
    private void SetFeed(FeedController feedController, int itemID)
    {
        if (itemPackage.GetItemCount(itemID) <= 0)
        {
            return;
        }

        // Same item already loaded: one more is moved in, e.g. count 2 becomes 3.
        if (itemID == feedController.currentFeedItem)
        {
            itemPackage.RemoveItem(itemID, 1);
            ++feedController.currentFeedCount;
        }
        else
        {
            // Empty slot: one unit is moved in and the count starts at 1.
            if (feedController.currentFeedItem < 0)
            {
                itemPackage.RemoveItem(itemID, 1);
                feedController.currentFeedItem = itemID;
                feedController.currentFeedCount = 1;
            }
            else
            {
                // A different item is loaded, so its whole stack is returned first. AddItem
                // reports how many it accepted. Example with 3 loaded: 3 accepted swaps to the new
                // item at count 1; 2 accepted leaves the old item with 1 and loads nothing new; 0
                // accepted returns without any redraw.
                int result = itemPackage.AddItem(feedController.currentFeedItem, feedController.currentFeedCount);
                if (result == feedController.currentFeedCount)
                {
                    itemPackage.RemoveItem(itemID, 1);
                    feedController.currentFeedItem = itemID;
                    feedController.currentFeedCount = 1;
                }
                else if (result > 0)
                {
                    feedController.currentFeedCount -= result;
                }
                else
                {
                    return;
                }
            }
        }
        if (World.instance.isTutorial)
        {
            // Reached only after the slot actually changed, which marks the tutorial's feed step
            // as done.
            TutorialManager.instance.IsFeedOK = true;
        }
        RefreshFeedList();
        RefreshFeed();
    }

    private void RefreshPage()
    {
        TamedEntity[] entityList = tamedEntityManager.entitiesCanBeTamed;

        // Clamps the index before any array access; this is where the -2 from Show becomes page 0.
        if (selectedPage < 0 || selectedPage >= entityList.Length)
        {
            selectedPage = 0;
        }

        if (entityList[selectedPage] != null && entityList[selectedPage].isUnlocked)
        {
            NGUITools.SetActive(lockedGroup, false);
            NGUITools.SetActive(unlockedGroup, true);
            RefreshSelectedMountFlag();
            // Switching pages always closes the feed dialog.
            HideDialogFeed();

            RefreshFeed();
        }
        else
        {
            NGUITools.SetActive(lockedGroup, true);
            NGUITools.SetActive(unlockedGroup, false);

            // An empty slot shows no tame item and a gem price of 999.
            if (entityList[selectedPage] == null)
            {
                imgTameItem.spriteName = string.Empty;
                SetPrice(MoneyType.Gem, 999);
            }
            else
            {
                // The tame item icon comes from the entity's feedItemID, looked up through its
                // EntityFactory entry cast to EntityLiving.
                imgTameItem.spriteName = UIItemIconFactory.instance.spriteNames[(EntityFactory.instance.GetEntityByID(entityList[selectedPage].id) as EntityLiving).feedItemID];
                SetPrice(entityList[selectedPage].moneyType, entityList[selectedPage].price);
            }
        }

        // Models share the page index. Only the selected one is shown: normal when unlocked,
        // shadowed otherwise. Null slots are skipped.
        for (int i = 0; i < tamedEntityModels.Length; i++)
        {
            if(tamedEntityModels[i] == null)
            {
                continue;
            }

            if (i == selectedPage)
            {
                tamedEntityModels[i].Show();
                if(entityList[selectedPage] != null && entityList[selectedPage].isUnlocked)
                {
                    tamedEntityModels[i].SetNormal();
                }
                else
                {
                    tamedEntityModels[i].SetShadowed();
                }
            }
            else
            {
                tamedEntityModels[i].Hide();
            }
        }
    }

    public override void Hide()
    {
        base.Hide();
        // The models are hidden separately, after base.Hide.
        for (int i = 0; i < tamedEntityModels.Length; i++)
        {
            if (tamedEntityModels[i] == null)
            {
                continue;
            }
            tamedEntityModels[i].Hide();
        }
    }

    private void RefreshPageFlag()
    {
        TamedEntity[] tamedEntity = tamedEntityManager.entitiesCanBeTamed;
        for (int i = 0; i < tamedEntity.Length; i++)
        {
            // Stops at whichever array is shorter; flags past the entity count keep their previous
            // state.
            if (i >= pageFlag.Length)
            {
                return;
            }

            if (tamedEntity[i] != null && tamedEntity[i].isUnlocked)
            {
                pageFlag[i].SetUnlock();
            }
            else
            {
                pageFlag[i].SetLock();
            }
        }
    }

    private void SetPrice(MoneyType type, int price)
    {
        // Any money type other than Coin shows the gem sprite.
        unlockMoneyType.spriteName = type == MoneyType.Coin ? coinSpriteName : gemSpriteName;
        unlockPrice.text = price.ToString();
    }

    public void RefreshFeed()
    {   
        // Skipped while the tab object is inactive.
        if (!gameObject.active)return;
        // One of two gauge sprites is shown: the normal one once favorability reaches the success
        // threshold, the lack one below it. Each is filled with the manager's ratio.
        if(tamedEntityManager.entitiesCanBeTamed[selectedPage].summoningFavorability >=
           tamedEntityManager.entitiesCanBeTamed[selectedPage].summoningSucceedFavorability)
        {
            uiSummoningFavorability.fillAmount = tamedEntityManager.GetSummoningFavorabilityRatio(selectedPage);
            uiSummoningFavorability.enabled = true;
            uiSummoningLackFavorability.enabled = false;
        }
        else
        {
            uiSummoningLackFavorability.fillAmount = tamedEntityManager.GetSummoningFavorabilityRatio(selectedPage);
            uiSummoningFavorability.enabled = false;
            uiSummoningLackFavorability.enabled = true;
        }
        FeedController feedController = tamedEntityManager.GetFeedController(selectedPage);
        if (feedController == null || feedController.currentFeedItem < 0)
        {
            imgFeedItem.spriteName = feedSpriteName;
            imgFeedItem.fillAmount = 1;
            txtFeedCount.enabled = false;
            return;
        }
        txtFeedCount.enabled = true;
        // The icon empties as feeding progresses. Example: feedPercentage 25 gives fillAmount
        // 0.75.
        imgFeedItem.fillAmount = 1 - (feedController.feedPercentage) / 100f;
        imgFeedItem.spriteName = UIItemIconFactory.instance.spriteNames[feedController.currentFeedItem];
        txtFeedCount.text = feedController.currentFeedCount.ToString();
    }

    public void BuySelectedMount()
    {
        AudioManager.instance.PlayButtonSound();
        TamedEntity[] entityList = tamedEntityManager.entitiesCanBeTamed;

        if (selectedPage < 0 || selectedPage >= entityList.Length)
        {
            return;
        }

        // Buying applies only to an existing, still locked entry.
        if (entityList[selectedPage] == null || entityList[selectedPage].isUnlocked)
        {
            return;
        }

        // Unlocking happens only in PurchaseCallBack, passed here to the confirmation dialog.
        GameSceneController.instance.uiPurchaseComfirmation.Show(GlobalStringManager.dict["purchase_mount"], entityList[selectedPage].price, entityList[selectedPage].moneyType, PurchaseCallBack, JumpType.Mount);
    }

    /// <summary>
    /// Repeats BuySelectedMount's checks, because the page or its lock state may have changed while
    /// the dialog was open.
    /// </summary>
    public void PurchaseCallBack()
    {
        TamedEntity[] entityList = tamedEntityManager.entitiesCanBeTamed;

        if (selectedPage < 0 || selectedPage >= entityList.Length)
        {
            return;
        }

        if (entityList[selectedPage] == null || entityList[selectedPage].isUnlocked)
        {
            return;
        }

        tamedEntityManager.UnlockTamedEntity(selectedPage);
        // Flags are refreshed before the page redraw so both show the unlock.
        RefreshPageFlag();
        RefreshPage();
    }
}
