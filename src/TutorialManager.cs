/*
 * Runs the tutorial for the current world as a sequence of Tutorial steps, and is reached by the
 * steps and the game scene through its singleton instance. Start picks one of six initializers by
 * GlobalData.worldID, and Update then drives tutorialList: it enters a step, polls its
 * CheckComplete every frame, and calls OnComplete before entering the next step. After the last
 * step it opens the quit menu, from which EnterNext loads the next tutorial world and Continue
 * returns to free play. Steps also share state here, such as digged and placed block records,
 * compound choices, flags and overlay objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialManager : MonoInstance<TutorialManager>
{
    public InputHandler inputHandler;
    public Transform                trTutorialPanel;
    public UISprite                 arrowUp;
    public UISprite                 arrowRight;
	public GameObject				objBlackMask;
	public GameObject 				objCutoutMask;
	public Transform 				trCutoutMask;
    public GameObject               imgFinger;
    public GameObject               imgCircle;
    public GameObject               imgArrow;
    public GameObject               objPressWave;
    public GameObject               indicateLight;
    public GameObject               objIndicateArrow;
    public Transform                trIndicateArrow;

    public Animation                tutorialAnimation;
    public List<Tutorial>           tutorialList;
    /// <summary>
    /// Index into tutorialList: -1 before the first step, Count once every step is finished.
    /// </summary>
    private int                     currentTutorialIndex;
    
    public GameObject               forbidPlanePrefab;
    public List<GameObject>         forbidPlaneList;

    public EntityLiving             entityEnemy;
    public EntityLiving             entityToBeTamed;
    public EntityLiving             entitySummoned;

    
    public GameObject quitMenu;
    public GameObject btSkip;

    /// <summary>
    /// Serves two waits: the scene startup delay in Update, and the pause between the last step
    /// finishing and the quit menu.
    /// </summary>
    private const float TIME_LIMIT = 2.0f;

    // record the dig-ed blocks.
    private List<BlockType>         diggedBlocks;
    // record the placed blocks.
    private List<BlockType>         placedBlocks;

    // record the selected compound in crafting window.
    private Compound                selectedCompound;
    // record the added compound in converter window.
    private Compound                addedCompound;

    public MockInput mockInput = new MockInput();

    /// <summary>
    /// Indexed by GlobalData.worldID, so the order of the Add calls in Start decides which world
    /// uses which initializer.
    /// </summary>
    private List<ITutorialInitializor>      tutorialInitializorList;

    /// <summary>
    /// Time the last step change happened; used only for the delay before quitting.
    /// </summary>
    private float                           lastTutorialChangeTime;

    public bool IsPloughed { get; set; }

    public bool IsEated { get; set; }

    public bool IsFuelOK { get; set; }

    public bool IsConverterFinished { get; set; }

    public bool EnableUpdate { get; set; }

    public Vector3i WheatPos { get; set;}

    public Vector3i OvenPos { get; set;}

    public bool IsFeeded { get; set; }

    public bool IsTamed { get; set; }

    public bool IsFeedOK { get; set; }

    public bool IsSummoned { get; set; }

    public bool fullDropProbability = false;
    public bool unlockPortal = false;

    public bool forbidFurnance = false;

    void Start()
    {
        // Outside tutorial worlds the manager disables itself before Initialize runs, so the block
        // lists stay null there.
        if (!World.instance.isTutorial)
        {
            enabled = false;
            return;
        }

        tutorialInitializorList = new List<ITutorialInitializor>();
        tutorialInitializorList.Add(new TutorialBasicInitializor());
        tutorialInitializorList.Add(new TutorialBuildInitializor());
        tutorialInitializorList.Add(new TutorialCombatInitializor());
        tutorialInitializorList.Add(new TutorialPlantAndFoodInitializor());
        tutorialInitializorList.Add(new TutorialPortalInitializor());
        tutorialInitializorList.Add(new TutorialMountInitializor());

        Initialize();
    }

    public void Initialize()
    {
        // record the tutorial world entered.
        int id = GlobalData.worldID;
        // An out-of-range world id falls back to the first initializer, but the raw id is still
        // passed to the analytics call below.
        if(id < 0 || id >= tutorialInitializorList.Count)
        {
            tutorialInitializorList[0].Initialize();
        }
        else
        {
            tutorialInitializorList[id].Initialize();
        }
        Platform.FlurryTutorialEnter(id);

        // Starting at -1 lets Update's first eligible frame enter step 0 through the same path as
        // later steps.
        currentTutorialIndex = -1;
        diggedBlocks = new List<BlockType>();
        placedBlocks = new List<BlockType>();
    }

    void Update()
    {
        // Nothing advances during the first two seconds of scene time or until the world has
        // loaded.
        if (TimeManager.instance.sceneTime < TIME_LIMIT || !World.instance.isLoaded)
        {
            return;
        }

        if(tutorialList == null)
            return;

        // After the final step, e.g. one finishing at time 30, the quit runs on the first frame at
        // time 32 or later. The manager then disables itself so the quit happens once.
        if(currentTutorialIndex >= tutorialList.Count)
        {
            if (TimeManager.instance.time - lastTutorialChangeTime < TIME_LIMIT)
                return;

            QuitTutorial();
            enabled = false;
            return;
        }
        else if(currentTutorialIndex < 0)
        {
            // With an empty list the index goes from -1 to 0 with no step entered, and the next
            // eligible frame quits.
            ++currentTutorialIndex;
            if (currentTutorialIndex < tutorialList.Count)
            {
                tutorialList[currentTutorialIndex].Enter();
            }
            lastTutorialChangeTime = TimeManager.instance.time;
        }
        else if(tutorialList[currentTutorialIndex].CheckComplete())
        {
            // The finished step cleans up before the next one Enters, so the next step can turn
            // back on overlays the old one hid.
            tutorialList[currentTutorialIndex].OnComplete();
            ++currentTutorialIndex;
            if(currentTutorialIndex < tutorialList.Count)
            {
                tutorialList[currentTutorialIndex].Enter();
            }
            lastTutorialChangeTime = TimeManager.instance.time;
        }
    }

    private void QuitTutorial()
    {
        TimeManager.instance.Stop();
        NGUITools.SetActive(quitMenu, true);
        NGUITools.SetActive(TutorialManager.instance.btSkip, false);
        GameSceneController.instance.uiPlaying.Hide();
        // record the tutorial world quited.
        int id = GlobalData.worldID;
        // Unlike Initialize there is no fallback here: OnQuit runs only for an in-range world id.
        if(id >= 0 && id < tutorialInitializorList.Count)
        {
            tutorialInitializorList[id].OnQuit();
        }
    }

    public void PlayAnimation(string animName)
    {
        tutorialAnimation.Play(animName);
    }

    public void StopAnimation()
    {
        tutorialAnimation.Stop();
    }

    // clear the dig-ed blocks.
    public void ClearBlockList()
    {
        diggedBlocks.Clear();
    }

    // record a dig-ed block.
    public void InsertBlock(BlockType type)
    {
        // Keeps the list free of duplicates, so it acts as a set of block types dug since the last
        // clear.
        if(!CheckBlock(type))
        {
            diggedBlocks.Add(type);
        }
    }

    // check if the block is dig-ed.
    public bool CheckBlock(BlockType type)
    {
        for(int i = 0; i < diggedBlocks.Count; ++i)
        {
            if(diggedBlocks[i] == type)
            {
                return true;
            }
        }
        return false;
    }

    // record the selected compound in crafting window.
    public void SelectCompound(Compound c)
    {
        selectedCompound = c;
    }

    // record the added compound in converter window.
    public void AddCompoundToQueue(Compound c)
    {
        addedCompound = c;
    }
    
    // check the crafting.
    public bool CheckCompound(int id)
    {
        // True only when the most recently selected compound produces item id; this is false if
        // nothing has been selected yet.
        if (selectedCompound != null && selectedCompound.itemTo == id)
            return true;
        return false;
    }

    // check the converting.
    public bool CheckConverterCompound(int id)
    {
        if (addedCompound != null && addedCompound.itemTo == id)
            return true;
        return false;
    }

    public void ShowUIPlaying()
    {
        NGUITools.SetActive(TutorialManager.instance.btSkip, true);
        GameSceneController.instance.uiPlaying.gameObject.active = true;
        GameSceneController.instance.uiPlaying.btPause.gameObject.active = true;
        // The joystick is shown, and an open portal screen is closed, only after every step is
        // done.
        if (currentTutorialIndex >= tutorialList.Count)
        {
            GameSceneController.instance.uiPlaying.joyStick.Show();
            GameSceneController.instance.uiPlaying.buttonMask.active = true;
            GameSceneController.instance.uiPlaying.buttonMask.active = false;
            if (GameSceneController.instance.uiPortal.gameObject.active)
            {
                GameSceneController.instance.HidePortalInterface();
            }
        }
    }

    // clear the placed blocks.
    public void ClearPlacedBlockList()
    {
        placedBlocks.Clear();
    }

    // record a placed block.
    public void InsertPlacedBlock(BlockType type)
    {
        if(!CheckPlacedBlock(type))
        {
            placedBlocks.Add(type);
        }
    }

    // check if a block is placed.
    public bool CheckPlacedBlock(BlockType type)
    {
        for(int i = 0; i < placedBlocks.Count; ++i)
        {
            if(placedBlocks[i] == type)
            {
                return true;
            }
        }
        return false;
    }

    public void ShowPressFinger(Vector3 position)
    {
        // position is in the finger's parent space; callers convert world points with
        // trTutorialPanel.InverseTransformPoint.
        TutorialManager.instance.imgFinger.active = true;
        TutorialManager.instance.imgFinger.transform.localPosition = position;
        TutorialManager.instance.PlayAnimation("fingerPress");
    }

    public void HidePressFinger()
    {
        TutorialManager.instance.imgFinger.active = false;
        TutorialManager.instance.StopAnimation();
    }


    public void CheckAndRevert(Vector3i position)
    {
        // This is a no-op outside a running step, and also when the current step is not one of the
        // three building types below.
        if (currentTutorialIndex < 0 || currentTutorialIndex >= tutorialList.Count)
            return;
        //check the last placed block position to revert.
        TutorialCompleteBuilding complete = tutorialList[currentTutorialIndex] as TutorialCompleteBuilding;
        if (complete != null)
        {
            complete.CheckAndRevert(position);
        }
        TutorialPortalComplete completePortal = tutorialList[currentTutorialIndex] as TutorialPortalComplete;
        if (completePortal != null)
        {
            completePortal.CheckAndRevert(position);
        }
        TutorialPortalCoreComplete completePortalCore = tutorialList[currentTutorialIndex] as TutorialPortalCoreComplete;
        if (completePortalCore != null)
        {
            completePortalCore.CheckAndRevert(position);
        }
    }

    public bool CheckBuildingComplete(BlockType blockType, Vector3i position)
    {
        // Placement is accepted by default when no step is running or the step is not a building
        // step.
        if (currentTutorialIndex < 0 || currentTutorialIndex >= tutorialList.Count)
            return true;
        TutorialCompleteBuilding complete = tutorialList[currentTutorialIndex] as TutorialCompleteBuilding;
        if (complete != null)
        {
            // The building step's own result is ignored here and placement is always accepted. The
            // portal steps below return their own answer.
            complete.CheckBuildingComplete(blockType, position);
            return true;
        }
        TutorialPortalComplete completePortal = tutorialList[currentTutorialIndex] as TutorialPortalComplete;
        if (completePortal != null)
        {
            return completePortal.CheckBuildingComplete(blockType, position);
        }
        TutorialPortalCoreComplete completePortalCore = tutorialList[currentTutorialIndex] as TutorialPortalCoreComplete;
        if (completePortalCore != null)
        {
            return completePortalCore.CheckBuildingComplete(blockType, position);
        }
        return true;
    }

    public void ChangeAfterDark()
    {
        if (currentTutorialIndex < 0 || currentTutorialIndex >= tutorialList.Count)
            return;

        TutorialWheatGrowth grow = tutorialList[currentTutorialIndex] as TutorialWheatGrowth;
        // Only a wheat-growth step reacts when it gets dark.
        if (grow != null)
            grow.GrowUp();
    }

    public void EnterNext()
    {
        TimeManager.instance.Resume();
        // Moves on to the next world id. The six initializers cover ids 0 to 5, so reaching 6
        // returns to the title screen.
        int id = GlobalData.worldID+1;

        Platform.FlurryTutorialNext(id);
        
        if (id >= 6)
        {
            GameSceneController.instance.BackToTitle();
        }
        else
        {
            GlobalData.worldID = id;
            GlobalData.interludeType = GlobalData.InterludeType.ToGame;
            GlobalData.isTutorial = true;
            // The interlude scene is loaded with the flags set above, so the next world starts as
            // a tutorial.
            Application.LoadLevel("interlude");
        }
    }

    public void Continue()
    {
        TimeManager.instance.Resume();
        NGUITools.SetActive(quitMenu, false);
        NGUITools.SetActive(TutorialManager.instance.btSkip, true);
        ShowUIPlaying();

        Platform.FlurryTutorialStay(GlobalData.worldID);

        inputHandler.isMovable = true;
        inputHandler.isRotatable = true;
        // Free play after the tutorial allows moving and turning, but not interacting or digging.
        inputHandler.isInteractable = false;
        inputHandler.isDiggable = false;

        btSkip.GetComponent<TweenScale>().enabled = true;
    }

    public void RecordTutorialQuit()
    {
        Platform.FlurryTutorialQuit(GlobalData.worldID);
    }
    
}
