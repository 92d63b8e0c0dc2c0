/*
 * Instantiates and sets up the winnings, medal and card views of the game summary, from prefabs
 * and containers given at construction.
 */
using Bingo.ReferenceData;
using UnityEngine;

public class GameSummaryFactory {
    private GameObject _winningsPrefab;
    private GameObject _medalPrefab;
    private GameObject _parentContainer;
    private Transform _winningsContainer;

    public GameSummaryFactory(GameObject winningsPrefab, GameObject medalPrefab, GameObject parentContainer, Transform winningsContainer) {
        _winningsPrefab = winningsPrefab;
        _medalPrefab = medalPrefab;
        _parentContainer = parentContainer;
        _winningsContainer = winningsContainer;
    }

    public GameSummaryWinningsView BuildSummaryWinningsView(int order, string iconSpritePath, string name, string pluralName, bool useCount, string particleImage, string groupName, bool fromThreeMoreCalls, RDRewardGroup.eRewardType type) {
        GameObject prefabToUse = _winningsPrefab;

        // The instance is created without a parent; callers place it.
        GameObject instanceModel = GameObject.Instantiate(prefabToUse) as GameObject;
        GameSummaryWinningsView wonItem = instanceModel.GetComponent<GameSummaryWinningsView>();
        wonItem.order = order;
        // extraCallsContext is only ever set to true here; a false argument leaves the prefab's
        // value.
        if (fromThreeMoreCalls)
            wonItem.extraCallsContext = true;
        wonItem.Setup(iconSpritePath, name, pluralName, useCount, groupName);
        wonItem.collectibleParticleImage = particleImage;
        return wonItem;
    }

    public void InitializeMedalView(GameSummaryWinningsView view, GameSummaryWinningsView parent, string icon) {
        view.InitializeAsMedal(parent, icon);

        // Includes inactive children; only the first Animator found plays its "Start" state, and a
        // medal without one is left unanimated.
        Animator[] animators = view.GetComponentsInChildren<Animator>(true);
        if (animators.Length > 0) {
            animators[0].Play("Start");
        }
    }

    public void InitializeView(GameSummaryCardView view) {
        view.Initialize(_parentContainer, _winningsContainer);
    }
}
