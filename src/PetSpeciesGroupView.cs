/*
 * Shows one species title and a horizontal strip of pet cards, with at most three visible around a
 * centre card. Setup adds the cards and centres on the second one. ScrollLeft and ScrollRight move
 * the centre by one. CenterOnIndex shows the centre card and its neighbours and hides the rest,
 * and shows an arrow only when there are more than three cards and more lie that way.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Bingo.ReferenceData;

public class PetSpeciesGroupView : MonoBehaviour
{
	public HorizontalLayoutGroup    cardContainer;
	public BPText                   title;
	public GameObject               rightArrow;
	public GameObject               leftArrow;

	private bool                      scrollable   = false;
	private List<PetDetailsCardView>  cards        = new List<PetDetailsCardView>();
	private int                       centeredIndex = 1;
	private int                       maxVisibleCards = 3;

	public void Setup( string title, List<PetDetailsCardView> cards )
	{
		this.title.SetText( title, true, false );

		// With no cards, only the title is set and cards stays empty.
		if ( cards.Count == 0 )
			return;

		this.cards = cards;
		foreach ( PetDetailsCardView card in cards )
		{
			Add( card );
		}

		scrollable = cards.Count > maxVisibleCards;
		CenterOnIndex( (cardContainer.transform.childCount > 1)? 1 : 0 );
	}

	private void Add( PetDetailsCardView card )
	{
		GameObject cardObject     = card.gameObject;
		cardObject.transform.SetParent( cardContainer.transform );
		cardObject.transform.localScale = Vector3.one;
		// Named by the container's child count after parenting, so in an empty container the first
		// card is named 1.
		cardObject.name                 = cardContainer.transform.childCount.ToString();
	}

	private void CenterOnIndex( int index )
	{
		// maxVisibleCards / 2 is integer division, so with 3 the centre must stay between 1 and
		// Count - 2. With 5 cards, index 0 and index 4 are rejected.
		bool moveLeftBlocked  = index < ( Mathf.FloorToInt( maxVisibleCards / 2 ) );
		bool moveRightBlocked = index > ( cards.Count - Mathf.CeilToInt( maxVisibleCards / 2.0f ) );

		leftArrow.SetActive(  ( index > Mathf.FloorToInt( maxVisibleCards / 2 ) ) && scrollable );
		rightArrow.SetActive( ( index < cards.Count - Mathf.CeilToInt( maxVisibleCards / 2.0f ) ) && scrollable );

		// A rejected index still updates the arrows but leaves the centre and card visibility
		// unchanged. With two cards, the starting centre 1 is rejected in Setup.
		if ( moveLeftBlocked || moveRightBlocked )
			return;

		centeredIndex  = index;

		foreach( PetDetailsCardView card in cards )
		{
			card.gameObject.SetActive( false );
		}

		cards[ centeredIndex ].gameObject.SetActive( true );
		for ( int i = 1; i <= Mathf.FloorToInt( maxVisibleCards / 2 ); i++ )
		{
			int lefti = index - i;
			int righti = index + i;

			if ( lefti >= 0 )
				cards[ lefti ].gameObject.SetActive( true );

			if ( righti < cards.Count )
				cards[ righti ].gameObject.SetActive( true );
		}
	}

	public void ScrollRight()
	{
		CenterOnIndex( centeredIndex + 1 );
	}

	public void ScrollLeft()
	{
		CenterOnIndex( centeredIndex - 1 );
	}
}
