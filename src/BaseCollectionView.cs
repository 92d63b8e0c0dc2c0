/*
 * Base window for a collection event. Setup stores the event, requests its background sprite
 * asynchronously and registers the window as online-only. Show and Hide pair a network-status
 * subscription with the base window's visibility, and Show also logs an open event. Setup must run
 * before Show, because Show reads the stored event's reference.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.Events.Collections;

public class BaseCollectionView : WindowController{

	public Image m_backgroundImage;

	protected CollectionEvent m_collection;

	/// <summary>
	/// Callback for the asynchronous sprite load; on failure the current background sprite is left
	/// as it was.
	/// </summary>
	protected void OnBackgroundLoaded(bool success, UnityEngine.Object sprite)
	{
		if(success)
		{
			m_backgroundImage.sprite = sprite as Sprite;
		}
		else
		{
			Debug.LogWarning("GlobalCollectionView - Couldn't load backgroup sprite!");
		}
	}

	public override void OnDestroy() { base.OnDestroy (); }

	public override void Hide (float delay = 0){
		BingoPop.Get().m_networkStatus.statusObservers -= NetworkStatusChanged;

		base.Hide (delay);
	}
	
	public override void Show (float delay = 0){
		BingoPop.Get().m_networkStatus.statusObservers += NetworkStatusChanged;
		
		base.Show (delay);

		BPAnalyticsLogger.Get().Create(GameLogType.Lobby, "collection_open")
			.EventData("collection_event", m_collection.reference)
			.Send();
	}

	public virtual void Setup(CollectionEvent collectionData){
		Setup();

		m_collection = collectionData;
		BingoPop.Get().Resources.LoadSprite(m_collection.backgroundImage, OnBackgroundLoaded, false);

		OfflineWarningHelper.RegisterOnlineOnlyWindow(this);
	}

	protected virtual void OnQuantityChange(System.Object sender, System.Object key, Int32 value, Int32 oldValue){}
}
