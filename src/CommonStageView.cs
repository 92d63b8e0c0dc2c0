/*
 * Draws the path from this stage to the next as three meshes along a bezier curve: a background
 * track, a filled progress part and its outline. The fill grows with the player's XP between the
 * two stages' unlock levels. RefreshBezierCurve runs on Start and on every UpdateProgressMarkers.
 * It moves the curve's two waypoints to match the sprites of this view and the next, samples the
 * curve at evenly spaced times, and joins neighbouring samples into quads. Friend markers are
 * placed on the same curve through AddFriendsProgress and destroyed by ClearFriendsProgress, which
 * also runs on disable. The last stage view has no next stage, so it hides its renderers and
 * places no markers.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommonStageView : StageView
{
	/// <summary>
	/// Waypoint 0 is moved to this stage's end and waypoint 1 to the next stage's start; both the
	/// meshes and the markers sample it at times from 0 to just under SecondsForFullLoop.
	/// </summary>
	public BezierCurveManager bezierCurve;
	public Material bezierBackgroundMaterial;
	public Material bezierProgressMaterial;
	public Material bezierProgressMaterialOutline;
	public CanvasRenderer bezierRendererBackground;
	public CanvasRenderer bezierRendererProgress;
	public CanvasRenderer bezierRendererProgressOutline;
	public RectTransform bezierStartTransform;
	/// <summary>
	/// Goes up by 0.1 for each marker added and back to 0 when the markers are cleared.
	/// </summary>
	public float currentFriendProgressOffset = 0f;
	
	/// <summary>
	/// Each quad vertex sits lineWidth times the quad's thickness away from the curve. The full
	/// band width is 2*15*0.6 = 18 for the background and outline and 2*15*0.35 = 10.5 for the
	/// fill, so the outline shows around the fill.
	/// </summary>
	private float lineWidth = 15;
	public List<GameObject> friendsProgress = new List<GameObject>();
	
	/// <summary>
	/// All three meshes are replaced with new instances on each RefreshBezierCurve.
	/// </summary>
	private ProceduralMesh backgroundMesh;
	private ProceduralMesh progressMesh;
	private ProceduralMesh progressMeshOutline;
	
	/// <summary>
	/// Number of curve samples; each full mesh gets one fewer quad than this because sample 0 only
	/// sets a start point. It needs to be at least 2, since the sample spacing divides by
	/// numberOfLinePoints-1.
	/// </summary>
	public int numberOfLinePoints = 10;
	
	
	
	/// <summary>
	/// Gradient colours that AddMeshColours writes onto the progress fill only.
	/// </summary>
	private Color32 progressGreenDark = new Color(0.23921569f, 0.84705883f, 0.21960784f, 1.0f);
	private Color32 progressGreenLight = new Color(0.5372549f, 0.99607843f, 0.5019608f, 1.0f);
	
	public override void Start()
	{
		base.Start();
		RefreshBezierCurve();
	}
	
	public override void OnDisable()
	{
		// Markers are destroyed before the base disable runs, so none are left behind on a hidden
		// view.
		ClearFriendsProgress();
		
		base.OnDisable();
	}
	
	public override void UpdateProgressMarkers()
	{
		// The curve and waypoints are rebuilt from the current XP before the base marker update
		// runs.
		RefreshBezierCurve();
		base.UpdateProgressMarkers();
	}
	
	public override void OnClick()
	{
		base.OnClick();
	}
	
	/// <summary>
	/// Converts a friend's XP into a position along this view's curve. Only views that have a
	/// following stage take the marker; on the last view the GameObject is neither parented nor
	/// tracked.
	/// </summary>
	public override void AddFriendsProgress(GameObject friendProgress, int xp)
	{
		if (stageIndex < m_stageController.stageViews.Count - 1)
		{
			float perc = 0;
	
			Stage currentStage = BingoPop.Get().stages.GetStage(stageKey);
			Stage nextStage = BingoPop.Get().stages.GetStage(m_stageController.stageViews[stageIndex + 1].stageKey);
			
			int currentStageXP = BingoPop.Get().levelRequirements.GetXPForLevel(currentStage.m_unlockValue);
	        int nextStageXP = BingoPop.Get().levelRequirements.GetXPForLevel(nextStage.m_unlockValue);
			
			// When both stages need the same XP, the marker goes to the far end, which also avoids
			// dividing by zero.
			if(nextStageXP == currentStageXP)
			{
				perc = 1;
			}
			else
			{
				// Example: current 1000 XP, next 3000 XP, friend at 2000 gives 0.5. This value is
				// not clamped, so XP outside that range gives values below 0 or above 1.
				perc = ((float)(xp - currentStageXP))/((float)(nextStageXP - currentStageXP));
			}
			
			//Maintain the original rescaling of fill amounts
			float originalExtraBarPercentage = 0.85f;
			// Maps the fraction as perc*0.85 + 0.075. So 0 becomes 0.075, 0.5 stays 0.5 and 1
			// becomes 0.925, which keeps in-range markers off the curve's two ends.
			perc = perc * originalExtraBarPercentage + (1 - originalExtraBarPercentage) * 0.5f; 

			// Uses the same time scaling as the mesh samples in RefreshBezierCurve, so the marker
			// sits on the drawn path.
			Vector3 position = bezierCurve.GetPositionAtTime((bezierCurve.SecondsForFullLoop - 0.01f)*(perc));
			
			IncrementFriendProgressOffset();	
	
			// Passing false keeps the local layout, so the curve position below is applied as an
			// offset in the curve's own space.
			friendProgress.transform.SetParent(bezierCurve.transform, false);
			friendProgress.transform.localPosition = position;
			
			// Tracked so that ClearFriendsProgress can destroy it later.
			friendsProgress.Add(friendProgress);
		}
	}
	
	public override void ClearFriendsProgress()
	{
		ResetFriendProgressOffset();
		
		// Destroys each marker's GameObject; the list is then emptied so later additions start
		// fresh.
		foreach(var fp in friendsProgress)
		{
			Destroy(fp);
		}
		
		friendsProgress.Clear();
	}
	
	private void IncrementFriendProgressOffset()
	{
		currentFriendProgressOffset += 0.1f;
	}

	private void ResetFriendProgressOffset()
	{
		currentFriendProgressOffset = 0;
	}
	
	/// <summary>
	/// Rebuilds the waypoints and all three meshes from the current inventory XP. Every call
	/// allocates new meshes and hands them to the renderers.
	/// </summary>
	public void RefreshBezierCurve()
	{
		float progressPercent = 0f;

		int xp = BingoPop.Get().Inventory.Xp;
		
		// The last view has nothing to connect to, so all three renderers are hidden.
		if(stageIndex >= m_stageController.stageViews.Count - 1)
		{
			bezierRendererBackground.gameObject.SetActive(false);
			bezierRendererProgress.gameObject.SetActive(false);
			bezierRendererProgressOutline.gameObject.SetActive(false);
			
			return;
		}

		Stage stage = m_stage;
		Stage nextStage = m_stageController.stageViews[stageIndex+1].m_stage;
		
		int thisStageXP = BingoPop.Get().levelRequirements.GetXPForLevel(stage.m_unlockValue);
        int nextStageXP = BingoPop.Get().levelRequirements.GetXPForLevel(nextStage.m_unlockValue);
		
		// If both stages unlock at the same level, the bar is empty below that XP and full above
		// it. XP exactly equal to it falls through to the division below.
		if(thisStageXP == nextStageXP && xp < thisStageXP)
		{
			progressPercent = 0;
		}
		else if(thisStageXP == nextStageXP && xp > thisStageXP)
		{
			progressPercent = 1;
		}
		else
		{
			// Example: this stage at 1000 XP, next at 3000, player at 1500 gives 0.25. The result
			// is unclamped; values at or above 1 are drawn as full and values at or below 0 as
			// empty.
			progressPercent = ((float)(xp - thisStageXP))/((float)(nextStageXP - thisStageXP));
		}

		bezierRendererBackground.gameObject.SetActive(true);
		// The fill and its outline are shown only once XP has passed this stage's threshold.
		if (xp <= thisStageXP && xp < nextStageXP)
		{
			bezierRendererProgress.gameObject.SetActive(false);
			bezierRendererProgressOutline.gameObject.SetActive(false);
		}
		else
		{
			bezierRendererProgress.gameObject.SetActive(true);
			bezierRendererProgressOutline.gameObject.SetActive(true);
		}
		
		// Every following stage view is cast to CommonStageView; any other StageView type here
		// throws.
		CommonStageView nextStageView = (CommonStageView)m_stageController.stageViews[stageIndex+1];
		
		BezierWaypoint thisStageRightPoint = bezierCurve.GetWaypoint(0);
		BezierWaypoint nextStageLeftPoint = bezierCurve.GetWaypoint(1);
		RectTransform thisStageRightPointRect = thisStageRightPoint.gameObject.GetRectTransform();
		RectTransform nextStageLeftPointRect = nextStageLeftPoint.gameObject.GetRectTransform();
		
		Vector3 thisStageRightPointPosition = thisStageRightPointRect.position;
		Vector3 nextStageLeftPointPosition = nextStageLeftPointRect.position;
		
		//Handle some layout issues
		RectTransform thisStagespriteRect = stageSprite.GetRectTransform();
		RectTransform nextStagespriteRect = nextStageView.stageSprite.GetRectTransform();
		// Reduces to the x of this view's bezierStartTransform. For the next view, its start
		// marker is mirrored about its sprite: with the sprite at 300 and the marker at 340, the
		// left waypoint goes to 260.
		thisStageRightPointPosition.x = thisStagespriteRect.position.x + (bezierStartTransform.position.x - thisStagespriteRect.position.x);
		nextStageLeftPointPosition.x = nextStagespriteRect.position.x - (nextStageView.bezierStartTransform.position.x - nextStagespriteRect.position.x);
		
		//if we are on the right side, mirrorwaypoints on the horivontal axis so:
		//+--1--+
		//+--0--+
		//becomes
		//+--0--+
		//+--1--+
		if(stageIndex % 2 == 0)
		{
			thisStageRightPointPosition.y = thisStagespriteRect.position.y + (bezierStartTransform.position.y - thisStagespriteRect.position.y);
			nextStageLeftPointPosition.y = nextStagespriteRect.position.y - (nextStageView.bezierStartTransform.position.y - nextStagespriteRect.position.y);
		}
		else
		{
			thisStageRightPointPosition.y = thisStagespriteRect.position.y - (bezierStartTransform.position.y - thisStagespriteRect.position.y);
			nextStageLeftPointPosition.y = nextStagespriteRect.position.y + (nextStageView.bezierStartTransform.position.y - nextStagespriteRect.position.y);
			
			Vector3 thisStagerightPointOriginalPos = thisStageRightPoint.rightPointOriginal.transform.position;
			thisStagerightPointOriginalPos.y = thisStageRightPoint.transform.position.y -(thisStagerightPointOriginalPos.y - thisStageRightPoint.transform.position.y);
			thisStageRightPoint.RightPoint.transform.position = thisStagerightPointOriginalPos;
			
			Vector3 nextStageleftPointOriginalPos = nextStageLeftPoint.leftPointOriginal.transform.position;
			nextStageleftPointOriginalPos.y = nextStageLeftPoint.transform.position.y -(nextStageleftPointOriginalPos.y - nextStageLeftPoint.transform.position.y);
			nextStageLeftPoint.LeftPoint.transform.position = nextStageleftPointOriginalPos;
		}
		
		thisStageRightPointRect.position = thisStageRightPointPosition;
		nextStageLeftPointRect.position = nextStageLeftPointPosition;
		
		// Also acts as the cut-off for the progress meshes: once lowered to i+1, later samples add
		// no progress quads.
		int numberOfPoints = numberOfLinePoints;

		backgroundMesh = new ProceduralMesh(numberOfPoints, false);
		progressMesh = new ProceduralMesh(numberOfPoints, true);
		
		progressMeshOutline = new ProceduralMesh(numberOfPoints, false);

		Vector3 previousPos1 = Vector3.zero;
		Vector3 previousPos2 = Vector3.zero;
		
		for(int i = 0; i < numberOfLinePoints; i++)
		{
			// t = (SecondsForFullLoop - 0.01) * i/(n-1). With n = 10, sample 9 lands 0.01 before
			// the loop end.
			Vector3 position1 = bezierCurve.GetPositionAtTime((bezierCurve.SecondsForFullLoop - 0.01f)*((float)i/(float)(numberOfLinePoints-1)));
			
			//scrap render if 100%
			if(progressPercent < 1.0f)
			{
				BuildQuadForMesh(i, backgroundMesh, previousPos1, position1, 0.6f);
			}
			
			
			Vector3 position2 = Vector3.zero;
			
			if (progressPercent >= 1.0f)
			{
				position2 = position1;	
			}
			else if(progressPercent > 0.0f)
			{
				float percentDistanceBetweenPoints = (float)i/(float)(numberOfLinePoints - 1);
				
				if(progressPercent > percentDistanceBetweenPoints)
				{
					position2 = bezierCurve.GetPositionAtTime((bezierCurve.SecondsForFullLoop - 0.01f)*((float)i/(float)(numberOfLinePoints - 1)));
				}
				else if(numberOfPoints > i)
				{
					numberOfPoints = i+1;
					position2 = bezierCurve.GetPositionAtTime((bezierCurve.SecondsForFullLoop - 0.01f) * progressPercent);
				}
			}
			
			// Both the fill and its outline share the same cut-off, so the outline ends where the
			// fill ends.
			if(numberOfPoints > i)
			{
				BuildQuadForMesh(i, progressMesh, previousPos2, position2, 0.35f);
				BuildQuadForMesh(i, progressMeshOutline, previousPos2, position2, 0.6f);
			}
			
			// The previous samples are kept so the next iteration's quad starts where this one
			// ended.
			previousPos1 = position1;
			previousPos2 = position2;	
			
		}

		// Only the fill gets vertex colours; the background and outline rely on their materials.
		AddMeshColours(progressGreenLight, progressGreenDark, progressMesh);
		
		// The null second argument means no texture is set on any of the three renderers.
		bezierRendererBackground.SetMaterial(bezierBackgroundMaterial, null);
		bezierRendererBackground.SetMesh(backgroundMesh.BuildMesh());
		
		bezierRendererProgress.SetMaterial(bezierProgressMaterial, null);
		bezierRendererProgress.SetMesh(progressMesh.BuildMesh());
		
		bezierRendererProgressOutline.SetMaterial(bezierProgressMaterialOutline, null);
		bezierRendererProgressOutline.SetMesh(progressMeshOutline.BuildMesh());
	}
	
	/// <summary>
	/// Extends the mesh strip by one quad from position1 to position2, half-width
	/// lineWidth*thickness. Index 0 adds nothing. Index 1 builds its start edge at position1. Later
	/// indices reuse the two vertices stored just before this quad's slot (quadIndex*4), so
	/// neighbouring segments share an edge and leave no gaps.
	/// </summary>
	void BuildQuadForMesh(int index, ProceduralMesh procMesh, Vector3 position1, Vector3 position2, float thickness = 0.6f)
	{
		if(index == 0)
		{
			return;
		}
		
		Vector3 verticle1;
		Vector3 verticle2;
		
		int accesor = procMesh.quadIndex*4;
		
		Vector3 direction = (position2 - position1).normalized;
		Vector3 normal = direction*lineWidth*thickness;
		// Turns the direction a quarter turn in the xy plane: (x, y) becomes (y, -x). Example:
		// direction (1,0) with thickness 0.6 gives (0,-9).
		normal = new Vector3(normal.y, -normal.x, 0);
		
		//Strip 1 starts the line since strip 0 has no previous strip
		if(index == 1 )
		{
			verticle1 = position1 + normal;
			verticle2 = position1 - normal;
		}
		else
		{	//Take the last two vertices of the previous element
			verticle1 = procMesh.verts[accesor-1];
			verticle2 = procMesh.verts[accesor-2];
		}
		
		Vector3 verticle4 = position2-normal;
		Vector3 verticle3 = position2+normal;

		

		procMesh.AddQuad(verticle1, verticle2, verticle4, verticle3);
	}
   
	/// <summary>
	/// Writes colours four vertices at a time: the first and fourth of each quad get bottomColor,
	/// the second and third get topColor. This gives a gradient across the band's width. It expects
	/// the vertex count to be a multiple of four.
	/// </summary>
	private void AddMeshColours(UnityEngine.Color32 topColor, UnityEngine.Color32 bottomColor, ProceduralMesh procMesh)
	{       
        Color32[] color = new Color32[procMesh.verts.Length];
        
        for (int i = 0; i < procMesh.verts.Length; i += 4)
        {
            color[i + 0] = bottomColor;
            color[i + 1] = topColor;
            color[i + 2] = topColor;
            color[i + 3] = bottomColor;
        }
        
        procMesh.colours = color;
	}
}
