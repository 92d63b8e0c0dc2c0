/*
 * Keeps the parent card view so that ShowPirateCollection can hide it temporarily and open the
 * pirates map collection window, set up with the high-stakes card select prefab. Setup must run
 * first so that m_parentView is set.
 */
using UnityEngine;

public class PirateStageCollectionView : MonoBehaviour
{
    BaseCardSelectView m_parentView;

    public void Setup( BaseCardSelectView parentCard )
    {
        m_parentView = parentCard;
    }

    public void ShowPirateCollection( )
    {
        m_parentView.TemporarilyHide();
        PiratesMapCollectionView pmcv = ( PiratesMapCollectionView )WindowController.InstantiateWindowController( PiratesMapCollectionView.CollectionViewPrefab );
        pmcv.Setup(HighStakesCardSelectView.HighStakesCardSelectPrefab);
        pmcv.Show();
    }
}
