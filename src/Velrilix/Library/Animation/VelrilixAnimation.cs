/*
 * Names the path kinds and easing curves that an animation can use.
 */
namespace Velrilix.Library.Animation
{
	public enum VelrilixAnimTraversalType
	{
		Linear,
		Bezier
	}
	
	public enum VelrilixAnimEaseType
	{
		Linear,
		EaseInQuad,
		EaseOutQuad,
		EaseInOutQuad,		
		BounceOut,
		BounceIn,
		
		EaseInExp,
		EaseOutExp,
		EaseInOutExp,
		
		EaseInCubic,
		EaseOutCubic,
		EaseInOutCubic,
		
		EaseInElastic,
		EaseOutElastic,
		EaseInOutElastic,
		Punch,
		
		EaseInSin,
		EaseOutSin,
		EaseInOutSin,
		
		/// <summary>
		/// count equals 19, the number of easing members above it, and it grows whenever one is
		/// added above it.
		/// </summary>
		count
	}
}
