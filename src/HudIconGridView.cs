/*
 * Lays out bottom HUD icons in rows of at most six inside a container that slides between a
 * retracted position and an extended one that reveals every row; the drop-down tab appears once
 * there are two or more rows. Counts icons whose notification is on to drive the alert badge.
 * Wraps TransitionView's in and out transitions with a lock flag that stays set while an animation
 * runs and is cleared by its completion callback; HudController checks this flag before starting
 * another transition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velrilix.Library.Animation;
using UnityEngine;
using UnityEngine.UI;

public class HudIconGridView : TransitionView {
  public HorizontalLayoutGroup layoutPrefab;
  public GameObject RowContainer;
  List<HorizontalLayoutGroup> rows = new List<HorizontalLayoutGroup>();
  List<HudIconView> icons = new List<HudIconView>();
  public GameObject DropDownTab;
  public GameObject ArrowUp;
  public GameObject ArrowDown;
  public GameObject AlertBadge;
  public BPText AlertNumber;

  enum GridState {
    Retracted,
    Extended,
  }

  GridState curState = GridState.Retracted;
  private bool m_isTransitionViewLocked;
  const int MaxItemsPerRow = 6;

  /// <summary>
  /// Places the icon in the first row with room, or creates a new row for it; seven icons end up as
  /// rows of 6 and 1. When the grid is retracted and a row was added, the container snaps back to
  /// the retracted position.
  /// </summary>
  public void AddHudIcon(HudIconView hudIcon) {
    bool makeNewRow = true;
    foreach (var row in rows) {
      if (row.transform.childCount < MaxItemsPerRow) {
        hudIcon.GetRectTransform().SetParent(row.transform, false);
        makeNewRow = false;
        break;
      }
    }
    if (makeNewRow) {
      var newRow = UnityEngine.Object.Instantiate(layoutPrefab) as HorizontalLayoutGroup;
      newRow.gameObject.SetActive(true);
      rows.Add(newRow);
      newRow.GetRectTransform().SetParent(RowContainer.transform, false);
      hudIcon.GetRectTransform().SetParent(newRow.transform, false);
    }

    icons.Add(hudIcon);
    UpdateDropDown();
    if (curState == GridState.Retracted && makeNewRow) {
      JumpToRetract();
    }
  }

  public void ClearHudIcons() {
    // Destroying a row also destroys the icons parented under it.
    foreach (var row in rows) {
      UnityEngine.Object.Destroy(row.gameObject);
    }
    icons.Clear();
    rows.Clear();
  }

  public void OnNotificationsChanged() {
    int alertCount = 0;
    foreach(var icon in icons) {
      if (icon.IsNotificationOn()) {
        alertCount++;
      }
    }

    AlertBadge.SetActive(alertCount > 0);
    AlertNumber.SetText(alertCount.ToString());
  }

  public void Retract() {
    curState = GridState.Retracted;
    var retractPosition = new Vector2(0, 0);
    VelrilixAnim.Get().TranslateTo(RowContainer.gameObject, retractPosition, .5f, null, 0f, VelrilixAnimEaseType.EaseOutCubic);
    UpdateDropDown();
  }

  void JumpToRetract() {
    curState = GridState.Retracted;
    var retractPosition = new Vector2(0, 0);
    RowContainer.GetRectTransform().localPosition = retractPosition;
    UpdateDropDown();
  }

  public void Extend() {
    curState = GridState.Extended;
    // The extended offset is (rows - 1) times the row prefab's height; for example, 3 rows of
    // height 100 shift the container up by 200.
    var extendedPosition = new Vector2(0, (rows.Count - 1) * layoutPrefab.GetRectTransform().rect.height);
    VelrilixAnim.Get().TranslateTo(RowContainer.gameObject, extendedPosition, .5f, null, 0f, VelrilixAnimEaseType.EaseInOutElastic);
    UpdateDropDown();
  }

  void JumpToExtend() {
    curState = GridState.Retracted;
    var extendedPosition = new Vector2(0, (rows.Count - 1) * layoutPrefab.GetRectTransform().rect.height);
    RowContainer.GetRectTransform().localPosition = extendedPosition;
    UpdateDropDown();
  }

  void UpdateDropDown() {
    // The tab shows only with more than one row, since a single row has nothing to extend into.
    DropDownTab.SetActive(rows.Count > 1);
    ArrowUp.SetActive(curState == GridState.Retracted);
    ArrowDown.SetActive(curState == GridState.Extended);
  }

  public bool IsLocked() {
    return m_isTransitionViewLocked;
  }

  private void LockTransitionView() {
    m_isTransitionViewLocked = true;
  }

  private void UnlockTransitionView() {
    m_isTransitionViewLocked = false;
  }

  public override float TransitionIn(bool animated = true, Action onComplete = null) {
    // With no rows there is nothing to animate, so the lock clears and the callback runs
    // immediately with a duration of 0.
    if (rows.Count <= 0) {
      UnlockTransitionView();
      if (onComplete != null) {
        onComplete();
      }
      return 0f;
    }

    var timeToTransition = base.TransitionIn(animated, () => {
      UnlockTransitionView();
      if (onComplete != null) {
        onComplete();
      }
    });

    LockTransitionView();
    return timeToTransition;
  }

  public float TransitionOutWithUnlock(Action onComplete = null) {
    // The grid retracts first. If it is already out, it unlocks and runs the callback at once
    // instead of starting a second transition.
    Retract();
    if (isInOutPosition) {
      UnlockTransitionView();
      if (onComplete != null) {
        onComplete();
      }
      return 0f;
    }

    var timeToTransition = base.TransitionOut(() => {
      UnlockTransitionView();
      if (onComplete != null) {
        onComplete();
      }
    });

    LockTransitionView();
    return timeToTransition;
  }

  public override float TransitionOut(Action onComplete = null) {
    Retract();
    var timeToTransition = base.TransitionOut(onComplete);
    LockTransitionView();
    return timeToTransition;
  }
}
