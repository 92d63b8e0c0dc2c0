/*
 * Animates a bar divided among teams. AnimateBar turns the scores into shares of their total,
 * destroys the previous segments and instantiates one masked segment per team. Two teams fill from
 * opposite ends; three or more are laid side by side in ascending order. Update then grows the
 * fills over animationTime: for two teams all segments grow together, and for more teams the
 * segments grow one after another.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StackedProgressBar : MonoBehaviour {
	/// <summary>
	/// Team score and colors. The value is replaced by its normalized share, and teams sort by that
	/// share.
	/// </summary>
	public class TeamData : IComparable<TeamData> {
		public float value { get; private set; }
		public Color primaryColor { get; private set; }
		public Color secondaryColor { get; private set; }

		public TeamData(float _value, Color _primaryColor, Color _secondaryColor = new Color()) {
			value = _value;
			primaryColor = _primaryColor;
			// A default Color is transparent black, so passing it explicitly counts as omitted.
			// The fallback scales every channel, including alpha: (1, 0.5, 0, 1) becomes (0.65,
			// 0.325, 0, 0.65).
			if (_secondaryColor != new Color()) {
				secondaryColor = _secondaryColor;
			} else {
				secondaryColor = _primaryColor * new Color(0.65f, 0.65f, 0.65f);
			}
		}

		public void SetValue(float _value) {
			this.value = _value;
		}

		public int CompareTo(TeamData other) {
			// Ascending by value; any team sorts after null.
			return other == null ? 1 : value.CompareTo(other.value);
		}
	}
	
	public GameObject teamMaskContainer;
	public GameObject teamMaskPrefab;

	public float animationTime;
	float animationTimeLeft;

	/// <summary>
	/// Keyed by TeamData reference, so passing the same instance twice in one list makes
	/// Dictionary.Add throw.
	/// </summary>
	private Dictionary<TeamData, TeamStackedBarView> teams = new Dictionary<TeamData, TeamStackedBarView>();

	public void AnimateBar(List<TeamData> teamList) {
		// Zero or one team only logs a warning and leaves the previous bar as it is.
		if (teamList.Count <= 1) {
			Debug.LogWarning("Not passing in enough teams to the stacked progress bar!");
		} else if (teamList.Count == 2) {
			CreateHeadToHead(teamList);
		} else {
			CreateNTeams(teamList);
		}
	}

	/// <summary>
	/// Rewrites each team's value in place as its share of the total, so 30 and 20 become 0.6 and
	/// 0.4. The caller's objects change as well.
	/// </summary>
	private void NormalizeScores(List<TeamData> teamList) {
		float totalValue = 0;
		foreach (TeamData team in teamList) {
			totalValue += team.value;
		}
		// Must have at least one score
		if (totalValue == 0) {
			// A zero total leaves the values as given and avoids dividing by zero.
			return;
		}
		for (int i = 0; i < teamList.Count; i++) {
			teamList[i].SetValue(teamList[i].value / totalValue);
		}
	}

	private void ClearTeams() {
		foreach (var view in teams.Values) {
			if (view != null) Destroy(view.gameObject);
		}
		teams.Clear();
	}

	void CreateHeadToHead(List<TeamData> teamList) {
		ClearTeams();
		NormalizeScores(teamList);
		GameObject instance = Instantiate(teamMaskPrefab);
		instance.transform.SetParent(teamMaskContainer.transform, false);
		var script = instance.GetComponent<TeamStackedBarView>();
		script.Setup(teamList[0]);
		script.bar.fillAmount = 0;
		// Left and right origins make the two fills grow toward each other from opposite ends.
		script.bar.fillOrigin = (int)Image.OriginHorizontal.Left;
		teams.Add(teamList[0], script);

		instance = Instantiate(teamMaskPrefab);
		instance.transform.SetParent(teamMaskContainer.transform, false);
		script = instance.GetComponent<TeamStackedBarView>();
		script.Setup(teamList[1]);
		script.bar.fillAmount = 0;
		script.bar.fillOrigin = (int)Image.OriginHorizontal.Right;
		teams.Add(teamList[1], script);

		animationTimeLeft = animationTime;
	}

	void CreateNTeams(List<TeamData> teamList) {
		ClearTeams();
		NormalizeScores(teamList);
		// Sorts the caller's list in place, so the smallest share comes first.
		teamList.Sort();
		float anchorMin = 0f;
		foreach(TeamData team in teamList) {
			GameObject instance = Instantiate(teamMaskPrefab);
			instance.transform.SetParent(teamMaskContainer.transform, false);
			RectTransform rTran = instance.GetComponent<RectTransform>();
			// Each segment starts where the earlier shares end: shares 0.2, 0.3 and 0.5 give
			// anchorMin values 0, 0.2 and 0.5.
			rTran.anchorMin = new Vector2(anchorMin, 0f);
			anchorMin += team.value;
			var script = instance.GetComponent<TeamStackedBarView>();
			script.Setup(team);
			script.bar.fillAmount = 0;
			script.bar.fillOrigin = (int)Image.OriginHorizontal.Left;
			teams.Add(team, script);
		}
		animationTimeLeft = animationTime;
	}

	void Update() {
		if (animationTimeLeft > 0) {
			// Progress is 0 on the first frame and rises toward 1 as animationTimeLeft counts
			// down.
			var timePercentage = 1f - (animationTimeLeft / animationTime);
			if (teams.Count == 2) {
				foreach (var team in teams) {
					// EaseIn reaches 1 at about 63% of the time, so a 0.6 share is fully drawn
					// before the end. The final pass then sets the exact values.
					team.Value.bar.fillAmount = team.Key.value * EaseIn(timePercentage);
				}
				animationTimeLeft -= Time.deltaTime;
				// End
				if (animationTimeLeft <= 0) {
					foreach (var team in teams) {
						team.Value.bar.fillAmount = team.Key.value;
					}
				}
			} else {
				// Find out which teams are enabled and which are not
				float sum = 0;
				// Time is split evenly among the teams. With 3 teams at progress 0.5, 0.5 / (1/3)
				// = 1.5, so team index 1 is animating with t = 0.5 and team 0 is complete.
				float t = (timePercentage / (1f / teams.Count)) % 1;
				int teamIndex = Mathf.FloorToInt(timePercentage / (1f / teams.Count));
				int index = 0;
				foreach (var team in teams) {
					if (index > teamIndex) {
						team.Value.bar.fillAmount = 0;
					} else if (index < teamIndex) {
						// Each share is divided by the width left from its start. For 0.2, 0.3 and
						// 0.5 the completed fills are 0.2, 0.3/0.8 = 0.375 and 0.5/0.5 = 1.
						team.Value.bar.fillAmount = team.Key.value / (1f - sum);
					} else {
						team.Value.bar.fillAmount = (team.Key.value / (1f - sum)) * EaseInOut(t);
					}
					index++;
					sum += team.Key.value;
				}
				animationTimeLeft -= Time.deltaTime;
				// End
				if (animationTimeLeft <= 0) {
					foreach (var team in teams) {
						// On the last frame, every segment is set to a full fill, whatever the
						// per-team values above were.
						team.Value.bar.fillAmount = 1f;
					}
				}
			}
		}
	}

	float EaseInOut(float t) {
		// Cubic ease: 4t³ below 0.5 and mirrored above. For example, 0.25 gives 0.0625, 0.5 gives
		// 0.5 and 1 gives 1.
		return t < 0.5 ? 4 * Mathf.Pow(t, 3) : (t - 1) * (2*t - 2) * (2*t - 2) + 1;
	}

	float EaseIn(float t) {
		return Mathf.Min(4 * Mathf.Pow(t, 3), 1);
	}
}
