/*
 * An empty class with no members; it only imports the animation library namespace.
 */
using Velrilix.Library.Animation;

public class AnimationHelper {
}
