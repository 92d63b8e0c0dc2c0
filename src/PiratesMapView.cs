/*
 * Drives the treasure-map screen from inventory. The number of completed maps selects a tier,
 * whose number seeds the map layout, and the stage's remaining-piece count sets the reveal mask.
 * Adding pieces moves unmerged pieces to merged in one inventory transaction, flies one piece per
 * merged item, and then refreshes the mask. When no pieces remain, the outlines hide, a starburst
 * plays, and after 1.5 seconds the treasure path and chest animation run. CurrentlyAddingPieces
 * and the disabled back button block repeat input until that chain ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix;

public class PiratesMapView : MonoBehaviour {

    public MapManager PiratesMap;
    public PiratesMapRevealer PiratesMapMask;
    public MapPieceAnimator PiratesPieceAnimator;
    public PiratesTreasureController TreasureController;
    public StarburstHelper starburst;
    public bool IsLobby;

    public BPText MapCountText;
    public BPText ChestCountText;
    public Button piratesBackButton;

    public bool CurrentlyAddingPieces { get; private set; }


    Bingo.ReferenceData.RDStage.MapTierData currentTier;
    int piecesToMerge;
    bool mapComplete;


    Stage m_stageData;



    public void Start() {
        m_stageData = BingoPop.Get().m_CurrentGameConfig.StageData;
        CurrentlyAddingPieces = false;

        UpdateMap();
    }

    void OnEnable() {
        UpdateMap();
    }

    public void UpdateMap(bool _anim = false) {

        // Unity calls OnEnable before Start on first enable, so that first call returns here
        // before the stage data is read.
        if (m_stageData == null) {
            return;
        }
        var merges = BingoPop.Get().Inventory.QuantityOfItem(ItemConstants.TreasureMap.Complete(m_stageData.stageRef));
        currentTier = m_stageData.GetMapTierData(merges);

        PiratesMap.CreateMap(currentTier.tier);
        // Used as the number of pieces still missing: zero means the map is complete.
        int currentMapProgress = m_stageData.GetCurrentMapProgress();

        UpdateMapCount();

        PiratesMapMask.SetPieceCount(currentTier.numPieces);
        PiratesMapMask.SetMask(currentTier.numPieces - currentMapProgress, _anim);
        // Only a plain refresh outside the lobby starts the completion flow; the animated refresh
        // from AnimateMaskComplete does not, so the flow cannot re-enter itself.
        if (!_anim && currentMapProgress == 0 && !IsLobby) {
            mapComplete = true;
            AnimateMaskComplete();
        }
    }

    public void AddPieces() {
        CurrentlyAddingPieces = true;
        var unmerged = BingoPop.Get().Inventory.QuantityOfItem(ItemConstants.TreasureMap.Unmerged(m_stageData.stageRef));

        if (unmerged == 0) {
            CurrentlyAddingPieces = false;
            return;
        }
        piecesToMerge = unmerged;

        int currentMapProgress = m_stageData.GetCurrentMapProgress();

        // Merges only what the map still needs; 4 missing and 6 held merges 4 and leaves 2
        // unmerged.
        if (unmerged >= currentMapProgress) {
            piecesToMerge = currentMapProgress;
        }

        piratesBackButton.interactable = false;

        BingoPop.Get().Inventory.Transaction(new System.Collections.Generic.Dictionary<string, int>() {
            { ItemConstants.TreasureMap.Unmerged(m_stageData.stageRef), -piecesToMerge },
            { ItemConstants.TreasureMap.Merged(m_stageData.stageRef), piecesToMerge }
        }, "treasureMap", m_stageData.stageRef);

        AddPiecesComplete();
    }

    void AddPiecesComplete() {
        // Read after the transaction, so it counts the pieces just merged.
        int currentProgress = m_stageData.GetCurrentMapProgress();
        if (currentProgress == 0) {
            mapComplete = true;
        }

        PiratesPieceAnimator.numberOfAnimations = piecesToMerge;
        PiratesPieceAnimator.StartAnimations(new Action(AnimateMaskComplete));
    }

    void AnimateMaskComplete() {
        UpdateMap(true);

        if (mapComplete) {
            mapComplete = false;
            PiratesMapMask.HideOutlines();
            starburst.play();
            BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.PiratePiecesToMap, -1, SoundCategory.SFX);
            BPTimerController.ScheduleTimer(1.5f, new Action(BeginRedeemProcess), 0f, "_timer");
        }
        else {
            CurrentlyAddingPieces = false;
            piratesBackButton.interactable = true;
        }
    }

    void BeginRedeemProcess() {
        BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.PirateMapLinesChestBounce, -1, SoundCategory.SFX);
        PiratesMap.ShowMapPath();
        Vector3 finalPos = PiratesMap.GetMapPathEndPoint();
        TreasureController.TriggerChestAnimations(finalPos);
        TreasureController.OnRedeemComplete.AddListener(RedeemCompleted);
    }

    void RedeemCompleted() {
        starburst.gameObject.SetActive(false);
        CurrentlyAddingPieces = false;
        piratesBackButton.interactable = true;
        // Rebuilds the map from current inventory without animation.
        UpdateMap();
    }
        
    void UpdateMapCount()
    {
        var unmerged = BingoPop.Get().Inventory.QuantityOfItem(ItemConstants.TreasureMap.Unmerged(m_stageData.stageRef));

        if (!IsLobby) {
            MapCountText.SetText(unmerged.ToString(), false);
            int merges = BingoPop.Get().Inventory.QuantityOfItem(ItemConstants.TreasureMap.Complete(m_stageData.stageRef));
            ChestCountText.SetText("Chests Found: " + merges.ToString(), false);
        }
        else {
            // Needed minus missing is the count already merged, plus pieces held; 8 needed, 5
            // missing and 2 held shows 5/8.
            string val = (currentTier.numPieces + unmerged - m_stageData.GetCurrentMapProgress()).ToString() + "/" + currentTier.numPieces.ToString();
            MapCountText.SetText(val, false);
        }
    }

    public void OnAddPiecesClicked() {
        // Ignored while a merge chain is running.
        if (!CurrentlyAddingPieces) {
            AddPieces();
        }
    }
}
