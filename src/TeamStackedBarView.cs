/*
 * Colors a segment's gradient with the team's primary color on the top corners and its secondary
 * color on the bottom corners.
 */
using UnityEngine;

public class TeamStackedBarView : MonoBehaviour {
	public GradientImage gradient;
	public UnityEngine.UI.Image bar;

	public void Setup(StackedProgressBar.TeamData team) {
		gradient.BottomLeft = team.secondaryColor;
		gradient.BottomRight = team.secondaryColor;
		gradient.TopLeft = team.primaryColor;
		gradient.TopRight = team.primaryColor;
	}
}
