/*
 * Stage view type for high-roller stages that adds nothing to StageView.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighRollerStageView : StageView
{

}
