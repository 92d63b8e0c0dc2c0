using UnityEngine;
using UnityEngine.UI;
using DragonPlus;

public class HighRollerStageView : StageView
{

}
