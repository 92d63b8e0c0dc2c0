/*
 * Shows one farm plot: its soil sprite, the planted crop, the crop name, a countdown, and a buyout
 * button with its cost and points icon. The plot controller calls Setup, owns the plot index,
 * answers every timing and cost question, and receives every click on the plot and its buyout
 * button. While a crop is present, Update refreshes the texts once a second and the crop state
 * every 0.2 seconds; when time runs out, it lights the glow and marks the crop complete. A
 * per-plot material copy lets the buyout display desaturate only this plot and its crop.
 */
using System;
using Bingo.ReferenceData;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Animation;

public class FarmPlotView : MonoBehaviour
{
	public int m_PlotIndex = -1;
	public BPText textAnimatable;
	public Image m_PlotGlow;
	public Image m_PlotImage;
	public Transform m_CropContainer;
	public FarmCropView m_Crop;
	public Text m_TimeRemaining;
	public Text m_CropName;
	public GameObject m_BuyoutContainer;
	public Text m_BuyoutCost;
	public Image m_BuyoutIcon;
	public Transform m_ParticlePosition;
	private FarmPlotController m_PlotController;

	/// <summary>
	/// Crop state and growth images are checked every 0.2 seconds, while the time and cost texts
	/// change once per second.
	/// </summary>
	private float m_UpdateStateInterval = 0.2f;
	/// <summary>
	/// Both next-update times start at zero, so the first frame that has a crop refreshes
	/// everything at once.
	/// </summary>
	private float m_NextUpdateStateTime = 0.0f;
	private float m_UpdateTextInterval = 1.0f;
	private float m_NextUpdateTextTime = 0.0f;

	private Material m_material;

	public void Setup(FarmPlotController plotController, FarmCollectionEvent collectionData, int plotIndex)
	{
		BingoPop.Get().Resources.LoadSprite( collectionData.PlotImagePath, OnPlotImageLoaded );

		m_PlotController = plotController;
		m_PlotIndex = plotIndex;
		m_PlotGlow.color = Color.clear;
		if(m_material == null)
		{
			// The material copy is created only once per view, so a repeated Setup call reuses it.
			m_material = Instantiate(m_PlotImage.material); // Must create new instance, otherwise they are all shared between plots, WUT
			// A value of 0 shows full colour; ShowBuyoutButton raises it to 1 and HideBuyoutButton
			// sets it back to 0.
			m_material.SetFloat("_DesatAmount",0f);
		}
		m_PlotImage.material = m_material;

		m_BuyoutCost.text = string.Empty;
		m_CropName.text = string.Empty;

		BingoPop.Get().Resources.LoadSprite( collectionData.PointsItemImage, OnPointsImageLoaded );
	}

	public void AnimateCollectText(int quantity)
	{
		textAnimatable.SetText( string.Format( "+{0} PTS", quantity));
		// The text starts at half the rect's width and minus half its height; for a 200 by 100
		// plot that is (100, -50).
		VelrilixAnim.Get().AnimateRewardText( new Vector2( gameObject.GetRectTransform().rect.size.x / 2, -gameObject.GetRectTransform().rect.size.y / 2 ), textAnimatable, BPColor.Grey, 0, 1f );
	}

	public void AddCropToPlot( FarmCropView crop )
	{
		// The existing crop is kept and the new one is dropped.
		if ( m_Crop != null )
		{
			Debug.Log( "Warning: trying to add a crop when one exists already. Throwing out the new one." );
			return;
		}

		m_Crop = crop;
		if ( m_Crop != null )
		{
			// Passing false keeps the crop's local layout under the container, and resetting the
			// position centres it there.
			m_Crop.gameObject.transform.SetParent( m_CropContainer, false );
			m_Crop.gameObject.transform.localPosition = Vector3.zero;
			// The crop shares this plot's material, so a buyout desaturates both the soil and the
			// crop.
			m_Crop.SetImageMaterials(m_material);
		}

		m_PlotGlow.color = Color.clear;
	}

	public void DestroyCrop()
	{
		// The texts are cleared here because Update stops writing them once the crop is gone.
		m_PlotGlow.color = Color.clear;
		m_CropName.text = string.Empty;
		m_TimeRemaining.text = string.Empty;
		m_BuyoutCost.text = string.Empty;

		if ( m_Crop != null )
		{
			Destroy( m_Crop.gameObject );
			m_Crop = null;
		}
	}

	public void ToggleBuyoutButton()
	{
		if ( m_BuyoutContainer.activeSelf )
		{
			HideBuyoutButton();
			BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnHideFarmPlotBuyoutButtonClicked);
		}
		else
		{
			// All other plots close their buyout first, so at most one buyout shows across the
			// farm.
			m_PlotController.HideAllBuyoutButtons();
			BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnShowFarmPlotBuyoutButtonClicked);
			ShowBuyoutButton();
		}
	}

	public void ShowBuyoutButton()
	{
		m_BuyoutContainer.SetActive(true);
		m_material.SetFloat("_DesatAmount",1f);
	}

	public void HideBuyoutButton()
	{
		m_BuyoutContainer.SetActive(false);
		m_material.SetFloat("_DesatAmount",0f);
	}

	public void OnClick()
	{
		m_PlotController.OnPlotClicked( this );
	}

	public void OnClickBuyout()
	{
		m_PlotController.OnPlotBuyoutClicked( this );
	}

	protected void OnPlotImageLoaded(bool success, UnityEngine.Object sprite)
	{
		if ( success )
		{
			m_PlotImage.sprite = sprite as Sprite;
		}
		else
		{
			Debug.Log( "FarmPlotView - Couldn't load plot sprite!" );
		}
	}

	protected void OnPointsImageLoaded(bool success, UnityEngine.Object sprite)
	{
		if (success)
		{
			m_BuyoutIcon.sprite = sprite as Sprite;
		}
		else
		{
			Debug.Log( "FarmPlotView - Couldn't load plot sprite!" );
		}
	}

	void UpdateCropState()
	{
		TimeSpan timeLeft = m_PlotController.GetTimeRemainingForPlot(m_PlotIndex);
		if ( timeLeft.TotalSeconds <= 0 )
		{
			// An open buyout is closed through the toggle, which also plays the hide sound.
			if ( m_BuyoutContainer.activeSelf )
			{
				ToggleBuyoutButton();
			}
			m_PlotGlow.color = Color.white;
			// Complete is requested on every poll after time runs out, but the crop view acts only
			// on the first request.
			m_Crop.SetState( FarmCropView.CropState.Complete );
		}
	}

	void Update()
	{
		if ( m_Crop != null )
		{
			// The crop name is written every frame.
			m_CropName.text = m_Crop.m_CropData.displayName;

			if ( m_NextUpdateTextTime < Time.time )
			{
				m_NextUpdateTextTime = Time.time + m_UpdateTextInterval;

				TimeSpan timeLeft = m_PlotController.GetTimeRemainingForPlot( m_PlotIndex );
				// The remaining time comes from the controller, which already clamps it at zero.
				m_TimeRemaining.text = BingoPop.Get().m_time.TimeSpanToHoursMinutesSecondsString( timeLeft );
				m_BuyoutCost.text = m_PlotController.GetBuyoutCost( m_PlotIndex ).ToString();
			}

			if ( m_NextUpdateStateTime < Time.time)
			{
				m_NextUpdateStateTime = Time.time + m_UpdateStateInterval;
				UpdateCropState();
				m_Crop.SetImagesBasedOnGrowth();
			}
		}
	}
}
