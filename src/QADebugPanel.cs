/*
 * Debug panel whose toggles show the environment's debug flags and whose buttons and toggle
 * handlers each forward to the same-named method on a QAFunctionMap. The map is created in Awake,
 * so it exists before Start or any UI callback. Because the panel constructs the QAFunctionMap
 * type itself, whose methods have empty bodies, every forwarded call here returns without effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class QADebugPanel : MonoBehaviour
{
	public Toggle FastCalls;
	public Toggle AutoDaubing;
	public Toggle Force70Calls;
	public Toggle FailedPayments;
	public Toggle SwapButton;
	public Toggle FastScratchers;
    public Toggle FastCherryRefill;
    public Toggle CrashOnQuit;

	/// <summary>
	/// Built directly as QAFunctionMap, never as a subclass, so its empty methods are the ones
	/// called.
	/// </summary>
	private QAFunctionMap functionMap;
	
	void Awake()
	{
		functionMap = new QAFunctionMap();
	}

	void Start()
	{
		// Assigning isOn raises a toggle's value-changed event when the value differs, so any
		// handler below wired to that toggle runs once with the stored flag.
		FastCalls.isOn = BingoPop.Get().BingoEnvironment.DebugUseForcedCallInterval;
		AutoDaubing.isOn = BingoPop.Get().BingoEnvironment.DebugAutoDaubing;
		Force70Calls.isOn = BingoPop.Get().BingoEnvironment.DebugOverrideNumberOfCalls;
		FailedPayments.isOn = BingoPop.Get().BingoEnvironment.DebugFailedPayments;
		SwapButton.isOn = BingoPop.Get().BingoEnvironment.DebugSwapButton;
		FastScratchers.isOn = BingoPop.Get().BingoEnvironment.DebugFastScratching;
		FastCherryRefill.isOn = BingoPop.Get().BingoEnvironment.DebugFastCherryRefill;
        CrashOnQuit.isOn = BingoPop.Get().BingoEnvironment.DebugCrashOnQuit;
	}
	
	/// <summary>
	/// Every public method from here on is a one-line pass-through for a UI button or toggle,
	/// matching a map method one to one.
	/// </summary>
	public void RebootGame()
	{
		functionMap.RebootGame();
	}
	
	public void Give10Tokens()
	{
		functionMap.Give10Tokens();
	}
	
	public void Give1kCoins()
	{
		functionMap.Give1kCoins();
	}
	
	public void WipeUserData()
	{
		functionMap.WipeUserData();
	}
	
	public void DisableDebug()
	{
		functionMap.DisableDebug();
	}
	
	public void SkipTutorial()
	{
		functionMap.SkipTutorial();
	}
	
	/// <summary>
	/// Toggle handlers receive the toggle's new state and pass it on unchanged.
	/// </summary>
	public void OnSwapButtonToggle(bool value)
	{
		functionMap.OnSwapButtonToggle(value);
	}
    
    public void OnCrashOnQuitToggle(bool value)
    {
        functionMap.OnCrashOnQuitToggle(value);
    }
	
	public void OnFastScratchersToggle(bool value)
	{
		functionMap.OnFastScratchersToggle(value);
	}

	public void OnFastCherryRefillToggle(bool value)
	{
		functionMap.OnFastCherryRefillToggle(value);
	}
	
	public void OnAutoDaubToggle(bool value)
	{
		functionMap.OnAutoDaubToggle(value);
	}
	
	public void OnFastCallToggle(bool value)
	{
		functionMap.OnFastCallToggle(value);
	}
	
	public void On70CallToggle(bool value)
	{
		functionMap.On70CallToggle(value);
	}
	
	public void OnFailedPaymentsToggle(bool value)
	{
		functionMap.OnFailedPaymentsToggle(value);
	}
	
	/// <summary>
	/// The level and goal presets below, like the rest, reach only empty map methods.
	/// </summary>
	public void SetToAlmostLevel5()
	{
		functionMap.SetToAlmostLevel5();
	}
	
	public void SetToMidLevelUser()
	{
		functionMap.SetToMidLevelUser();
	}
	
	public void SetToHighLevelUser()
	{
		functionMap.SetToHighLevelUser();
	}
	
	public void ForceResetDailyGoals()
	{
		functionMap.ForceResetDailyGoals();
	}
	
	public void ForceResetWeeklyGoals()
	{
		functionMap.ForceResetWeeklyGoals();
	}
	
	public void ForceResetAllTimeGoals()
	{
		functionMap.ForceResetAllTimeGoals();
	}
	
	public void AlmostCompleteDailyGoals()
	{
		functionMap.AlmostCompleteDailyGoals();
	}
	
	public void AlmostCompleteWeeklyGoals()
	{
		functionMap.AlmostCompleteWeeklyGoals();
	}
	
	public void AlmostCompleteAllTimeGoals()
	{
		functionMap.AlmostCompleteAllTimeGoals();
	}
	
	public void AlmostExpireDailyGoals()
	{
		functionMap.AlmostExpireDailyGoals();
	}
	
	public void AlmostExpireWeeklyGoals()
	{
		functionMap.AlmostExpireWeeklyGoals();
	}

	public void AddOneDailyBonusCherry()
	{
		functionMap.AddOneDailyBonusCherry();
	}

	public void AddCollection()
	{
		functionMap.AddCollection();
	}

	public void ResetSalesRecords()
	{
		functionMap.ResetSalesRecords();
	}

	public void ResetIAPRecord()
	{
		functionMap.ResetIAPRecord();
	}

	public void Add1ToIAPTotals()
	{
		functionMap.Add1ToIAPTotals();
	}

	public void Add10ToIAPTotals()
	{
		functionMap.Add10ToIAPTotals();
	}

	public void Add1ToIAPCounts()
	{
		functionMap.Add1ToIAPCounts();
	}

	public void SetLastIAPTimestamp10DaysBack()
	{
		functionMap.SetLastIAPTimestamp10DaysBack();
	}

	public void ShowRateUsPrompt()
	{
		functionMap.ShowRateUsPrompt();
	}

	public void ClubDailyBonusInFiveMinutes()
	{
		functionMap.ClubDailyBonusInFiveMinutes();
	}
}
