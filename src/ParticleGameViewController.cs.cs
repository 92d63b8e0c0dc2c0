/*
 * Pools and plays short UI effects: particle streams, flying images and floating reward text.
 * `Configure` creates every instance up front from three templates, 10 streams, 54 images and 20
 * texts, all inactive. Each public effect method takes an instance through a getter. The getter
 * first moves finished instances from the active list back into the queue, counting a stream as
 * finished once it stops emitting and an image or text once it is inactive. When the queue is
 * empty the effect is skipped with a log. The completion callbacks deactivate images and texts, so
 * they return to the pool on a later request. `OnDestroy` destroys every instance in both the
 * pools and the active lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Velrilix.Library.Animation;

public class ParticleGameViewController : MonoBehaviour {

	public BPParticleWell m_templateParticleWell;
	public Image m_templateAnimatableObject;
	public BPText m_templateTextAnimatableObject;

    public System.Action m_onParticleStreamStarted;

	/// <summary>
	/// Pool sizes are fixed; they are the most effects of each kind that can run at the same time.
	/// </summary>
	private int m_MaxParticleStreams = 10;
	private int m_MaxAnimatables = 54;
	private int m_MaxTextAnimatables = 20;

	private GameObject m_powerupMeter = null;

	private Queue<BPParticleWell> m_ParticleStreamPool = null;
	private List<BPParticleWell> m_ParticleStreamActive = null;

	private Queue<Image> m_AnimatablePool = null;
	private List<Image> m_AnimatableActive = null;

	private Queue<BPText> m_TextAnimatablePool = null;
	private List<BPText> m_TextAnimatableActive = null;

	private Vector3 m_powerupMeterScreenPosition;

	public void Configure(GameObject particleDestinationTarget, GameObject particleSourceTarget, System.Action onStreamFired)
	{
		// The destination is set on the template before cloning, so every pooled stream copies the
		// same destination.
		m_templateParticleWell.well = particleDestinationTarget;
		m_powerupMeter = particleSourceTarget;

        m_onParticleStreamStarted = onStreamFired;

		//Initialize particle stream pool
		m_ParticleStreamActive = new List<BPParticleWell>();
		m_ParticleStreamPool = new Queue<BPParticleWell>();
		for(int i = 0; i < m_MaxParticleStreams; i++)
		{
			// Instances are created without a parent and only moved under this object when used,
			// so destroying this object alone would leave the unused ones behind.
			BPParticleWell instance = Instantiate(m_templateParticleWell);
			instance.gameObject.SetActive(false);
			m_ParticleStreamPool.Enqueue(instance);
		}
		
		//Initialize animatables pool
		m_AnimatableActive = new List<Image>();
		m_AnimatablePool = new Queue<Image>();
		for(int i = 0; i < m_MaxAnimatables; i++)
		{
			Image instance = Instantiate(m_templateAnimatableObject);
			instance.gameObject.SetActive(false);
			m_AnimatablePool.Enqueue(instance);
		}
		
		//Initialize text animatables pool
		m_TextAnimatableActive = new List<BPText>();
		m_TextAnimatablePool = new Queue<BPText>();
		for(int i = 0; i < m_MaxTextAnimatables; i++)
		{
			BPText widget = Instantiate(m_templateTextAnimatableObject);
			widget.gameObject.SetActive(false);
			m_TextAnimatablePool.Enqueue(widget);
		}
	}

	public void SpawnRewardStream(Sprite image, int count, Transform source)
	{
        //reward streams are for instant rewards only, capped at 1
		if(count >= 1)
        {
            count = 1;
            if(m_onParticleStreamStarted != null)
            {
                // The started callback fires before the pool is checked, so it still fires when no
                // stream is free.
                m_onParticleStreamStarted();
            }

			BPParticleWell stream = GetPooledParticleStream();
			if(stream != null)
			{
				//configure stream
				stream.transform.position = source.transform.position;
				stream.particleSprite = image;
				stream.duration = 1f;
                stream.emissionRate = (count + 1);

                // `SetParent` keeps world position by default, so the source position assigned
                // above survives the reparent.
                stream.gameObject.transform.SetParent(this.transform);

				stream.gameObject.SetActive(true);
				stream.StartEmitting(true);
			}
			else
			{
				Debug.Log("Tried to spawn more particle streams than currently available!");
			}
		}
	}

	public void AnimateObjectFromPowerupMeter(RectTransform source, Sprite vis, System.Action onComplete = null)
	{
		// With a null camera these calls treat positions as screen-space overlay coordinates; the
		// meter position ends up in this object's local space as `screenPoint`, despite its name.
		m_powerupMeterScreenPosition = RectTransformUtility.WorldToScreenPoint(null, m_powerupMeter.transform.position);

        Vector2 screenPoint;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(gameObject.GetRectTransform(), m_powerupMeterScreenPosition, null, out screenPoint);
		
		Vector3 powerupScreenPoint = RectTransformUtility.WorldToScreenPoint (null, source.transform.position);;

        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(gameObject.GetRectTransform(), powerupScreenPoint, null, out localPoint);

		Image img = GetAnimatable();
		if(img != null)
		{
			img.transform.SetParent(transform, false);
			img.gameObject.SetActive(true);
			img.sprite = vis;

			// A random delay of 0.1 to 0.5 seconds staggers several images launched in the same
			// frame.
			float delay = Random.Range(0.1f, 0.5f);
            
			// The image stays invisible while it waits and only turns white when the color change
			// starts after the same delay as the move.
			img.color = Color.clear;

			// The image flies along a curve from the powerup meter to the source, bending through
			// a control point at the midpoint pushed 10 units right, over 0.7 seconds.
			VelrilixAnim.Get().TranslatePathBezier(img.gameObject, screenPoint,
			                                   Vector3.Lerp(screenPoint, localPoint, 0.5f) + (Vector3.right * 10f), localPoint, 0.7f, ()=>
			                                   {
				// Deactivating here is what lets `CleanupAnimatables` return the image to the
				// pool.
				img.gameObject.SetActive(false);
                if(onComplete!= null)
                {
                    onComplete();
                }
			}, delay, VelrilixAnimEaseType.EaseOutQuad);

            VelrilixAnim.Get().ChangeColor(img, Color.white, 0.1f, null, delay, VelrilixAnimEaseType.Linear);
		}
		else
		{
			Debug.Log("Trying to animate too many animatables!");
		}
	}

	public void AnimateRewardText(RectTransform source, string rewardText, Color outlineColor, int offsetIndex, System.Action onComplete = null)
	{
		Vector3 screenPoint = RectTransformUtility.WorldToScreenPoint (null, source.transform.position);
		
		Vector2 localPoint;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(gameObject.GetRectTransform(), screenPoint, null, out localPoint);
		
		BPText animText = GetTextAnimatable();
		if(animText != null)
		{
			animText.gameObject.transform.SetParent(transform, false);
			animText.gameObject.SetActive(true);
			animText.SetText(rewardText);
			animText.SetColor(Color.white);
			animText.SetOutlineColor(outlineColor);

			// Each offset index moves the text 5 units lower and 0.3 seconds later; index 2 starts
			// 50 units below the source point, rises to 10 below between 0.6 and 1.3 seconds, and
			// fades from 1.2 seconds.
			Vector2 offset = Vector2.down * 5f * offsetIndex;
			
			float delay = 0.3f * offsetIndex;

			animText.gameObject.transform.localPosition = localPoint + (Vector2.down * 40f) + offset;
            VelrilixAnim.Get().TranslateTo(animText.gameObject, localPoint + offset, 0.7f, ()=>
			                           {
				animText.gameObject.SetActive(false);
                if(onComplete != null)
                {
                    onComplete();
                }
			}, delay, VelrilixAnimEaseType.EaseOutQuad);

            // The fade starts 0.6 seconds after the move does, so it ends together with the 0.7
            // second move.
            VelrilixAnim.Get().ChangeColor(animText.GetTextComponent(), Color.clear, 0.1f, null, 0.6f + delay, VelrilixAnimEaseType.Linear);
		}
		else
		{
			Debug.Log("Trying to animate too many animatables!");
		}
	}

	void CleanupParticleStreams()
	{
		// The loop walks backwards so that removing an entry does not skip the one after it.
		for(int i = m_ParticleStreamActive.Count-1; i >= 0; i--)
		{
			if(!m_ParticleStreamActive[i].Emitting)
			{
				m_ParticleStreamPool.Enqueue(m_ParticleStreamActive[i]);
				m_ParticleStreamActive.Remove(m_ParticleStreamActive[i]);
			}
		}
	}

	BPParticleWell GetPooledParticleStream()
	{ 
		CleanupParticleStreams();

		// An empty pool returns null, and callers log and skip the effect.
		if(m_ParticleStreamPool.Count <= 0)
		{
			return null;
		}

		BPParticleWell stream = m_ParticleStreamPool.Dequeue();
		m_ParticleStreamActive.Add(stream);

		return stream;
	}

	void CleanupAnimatables()
	{
		for(int i = m_AnimatableActive.Count-1; i >= 0; i--)
		{
			// Only `activeSelf` is checked, so an image is recycled as soon as its completion
			// callback deactivates it.
			if(!m_AnimatableActive[i].gameObject.activeSelf)
			{
				m_AnimatablePool.Enqueue(m_AnimatableActive[i]);
				m_AnimatableActive.Remove(m_AnimatableActive[i]);
			}
		}
	}
	
	Image GetAnimatable()
	{
		CleanupAnimatables();
		
		if(m_AnimatablePool.Count <= 0)
		{
			return null;
		}
		
		Image animatable = m_AnimatablePool.Dequeue();
		m_AnimatableActive.Add(animatable);
		
		return animatable;
	}

	void CleanupTextAnimatables()
	{
		for(int i = m_TextAnimatableActive.Count-1; i >= 0; i--)
		{
			// Text instances return to the pool the same way as images, once they are inactive.
			if(!m_TextAnimatableActive[i].gameObject.activeSelf)
			{
				m_TextAnimatablePool.Enqueue(m_TextAnimatableActive[i]);
				m_TextAnimatableActive.Remove(m_TextAnimatableActive[i]);
			}
		}
	}
	
	BPText GetTextAnimatable()
	{
		CleanupTextAnimatables();
		
		if(m_TextAnimatablePool.Count <= 0)
		{
			return null;
		}
		
		BPText animatable = m_TextAnimatablePool.Dequeue();
		m_TextAnimatableActive.Add(animatable);
		
		return animatable;
	}

    void OnDestroy()
	{
		//destroy pooled objects explicitly
		if(m_ParticleStreamPool != null)
		{
			foreach(BPParticleWell stream in m_ParticleStreamPool)
			{
				if(stream != null && stream.gameObject != null)
				{
					Destroy(stream.gameObject);
				}
			}
		}
		
		if(m_ParticleStreamActive != null)
		{
			foreach(BPParticleWell stream in m_ParticleStreamActive)
			{
				if(stream != null && stream.gameObject != null)
				{
					Destroy(stream.gameObject);
				}
			}
		}
		
		if(m_AnimatablePool != null)
		{
			foreach(Image anim in m_AnimatablePool)
			{
				if(anim != null && anim.gameObject != null)
				{
					Destroy(anim.gameObject);
				}
			}
		}
		
		if(m_AnimatableActive != null)
		{
			foreach(Image anim in m_AnimatableActive)
			{
				if(anim != null && anim.gameObject != null)
				{
					Destroy(anim.gameObject);
				}
			}
		}
		
		if(m_TextAnimatablePool != null)
		{
			foreach(BPText anim in m_TextAnimatablePool)
			{
				if(anim != null && anim.gameObject != null)
				{
					Destroy(anim.gameObject);
				}
			}
		}
		
		if(m_TextAnimatableActive != null)
		{
			foreach(BPText anim in m_TextAnimatableActive)
			{
				if(anim != null && anim.gameObject != null)
				{
					Destroy(anim.gameObject);
				}
			}
		}
	}
}
