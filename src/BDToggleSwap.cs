/*
 * Toggle button that reads and flips the environment's DebugSwapButton flag, with styling done by
 * its base class.
 */
using Velrilix.Core;
using UnityEngine;
using UnityEngine.UI;

public partial class BDToggleSwap : BDToggleButtonNew
{
    protected override void SetButtonValue(bool value)
    {
        BingoPop.Get().BingoEnvironment.DebugSwapButton = value;
    }

    protected override bool GetButtonValue()
    {
        return BingoPop.Get().BingoEnvironment.DebugSwapButton;
    }
}
