/*
 * Base for the card-select side panels. Setup stores the parent view for subclasses, and the bet
 * and puzzle hooks do nothing unless overridden.
 */
using UnityEngine;

public class CardSelectPanel : MonoBehaviour
{
    protected BaseCardSelectView parentView;

    public virtual void Setup( BaseCardSelectView parentView )
    {
           this.parentView = parentView;
    }

    public virtual void OnBetChanged( int currentBetInterval )
    {
    }

    public virtual void OnPuzzlePiecesChanged() { }
}
