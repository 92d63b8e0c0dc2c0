using Velrilix.Core;
using UnityEngine;
using UnityEngine.UI;

public partial class BDToggleSwap : BDToggleButtonNew
{
}
