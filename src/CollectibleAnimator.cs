/*
 * Plays a burst of copies of objectToClone flying along a three-point arc to the mountain
 * destination, fading as they go. SetupAndPlayCollectibleAnimation works out the points, the count
 * (at most 20) and the timings, then hands off to the inherited StartAnimations. The
 * StartAnimation and PrepareObject overrides add a random bend to each arc, start the fade, and
 * place each copy like the template.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Velrilix.Library.Animation;

public class CollectibleAnimator : PathAnimator
{
	public GameObject objectToClone;
	public GameObject mountainDestination;

	private const int MaximumAnimated = 20;
	private const float JumpHeight = 1.5f;
	private const float ArcRandomness = 1.0f;
	
	public void SetupAndPlayCollectibleAnimation(int times)
	{	
		numberOfAnimations = Math.Min(MaximumAnimated, times);
		
		Vector3 StartingPoint = objectToClone.transform.position;
		// The destination is offset from its local position by half its rect width to the right
		// and half its height down, then turned into world space through its parent. Its z is
		// matched to the start point.
		Vector3 MountainPoint = mountainDestination.transform.localPosition + new Vector3(mountainDestination.GetRectTransform().rect.width / 2f, mountainDestination.GetRectTransform().rect.height / -2f, 0);
		Vector3 EndingPoint = mountainDestination.transform.parent.TransformPoint(MountainPoint);
		EndingPoint.z = StartingPoint.z;
		// The midpoint sits halfway between start and end and is raised by JumpHeight to form the
		// arc.
		Vector3 MidPoint = (StartingPoint) + ((EndingPoint - StartingPoint) / 2) + new Vector3(0,1,0) * JumpHeight;
		
		this.points = new List<Vector3>
		{
			StartingPoint,
			MidPoint,
			EndingPoint
		};
	
		// More items make each flight and each gap shorter. For example, 10 items gives t = 0.5,
		// so 0.95 s flights started 0.25 s apart. 20 or more items clamp to 0.5 s and 0.1 s.
		durationOfEachAnimation = Mathf.Lerp(1.4f, 0.5f, (float)times / MaximumAnimated);
		durationBetweenStartOfAnimations = Mathf.Lerp(0.4f, 0.1f, (float)times / MaximumAnimated);
		
		this.iconTemplate = objectToClone;
		this.iconTemplate.SetActive(true);
		StartAnimations(null);
	}
	
	protected override GameObject StartAnimation(List<Vector3> points, Action completion = null)
	{
		if(points == null) 
		{
			points = this.points;
		}
		if(points != null && points.Count == 3)
		{
			// The middle point is pushed by a random offset within a circle of radius
			// ArcRandomness, so the arcs differ.
			Vector2 Randomness = UnityEngine.Random.insideUnitCircle * ArcRandomness;
			points[1] = (points[1] + new Vector3(Randomness.x, Randomness.y, 0));
		}
		
		GameObject animatingObject = base.StartAnimation(points);
		// Fades the copy to transparent over the same duration as its flight.
		VelrilixAnim.Get().ChangeColor(animatingObject.GetComponent<UnityEngine.UI.Image>(), new Color(1,1,1,0), durationOfEachAnimation, null, 0f, VelrilixAnimEaseType.EaseInExp, null);
		
		return animatingObject;
	}
	
	protected override GameObject PrepareObject()
	{
		GameObject spawnedObject = base.PrepareObject();
		spawnedObject.transform.SetParent(objectToClone.transform.parent, false);
		spawnedObject.transform.localScale = objectToClone.transform.localScale;
		
		// need this section because the particles I am spawning are a different size than the template.... 
		// x____x and xx__xx are both 2 tiles wide.... but they look different when animating.
		// so we set the localPosition to the spawner.
		spawnedObject.transform.localPosition = objectToClone.transform.localPosition;
		// Copies take the template's parent, scale and local position, with their size set to
		// zero.
		spawnedObject.GetRectTransform().sizeDelta = Vector2.zero;
		
		return spawnedObject;
	}
}
