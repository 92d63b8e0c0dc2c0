
/// <summary>
/// Set of debug actions with every method virtual and every body empty, so calling any of them on
/// this type does nothing. QADebugPanel forwards each of its button and toggle handlers here by the
/// same name, and the toggle variants take the toggle's new state as value. A subclass can override
/// single methods to give them effect, but the panel creates this base type directly, so its calls
/// end here.
/// </summary>
public class QAFunctionMap
{
	public virtual void RebootGame()
	{
	}

	public virtual void Give10Tokens()
	{
	}

	public virtual void Give1kCoins()
	{
	}

	public virtual void WipeUserData()
	{
	}

	public virtual void DisableDebug()
	{
	}

	public virtual void SkipTutorial()
	{
	}

	public virtual void OnSwapButtonToggle(bool value)
	{
	}

	public virtual void OnAutoDaubToggle(bool value)
	{
	}

	public virtual void OnFastCallToggle(bool value)
	{
	}

    public virtual void OnFastCherryRefillToggle(bool value)
    {
    }

	public virtual void On70CallToggle(bool value)
	{
	}

	public virtual void OnCrashOnQuitToggle(bool value)
	{
	}

	public virtual void OnFailedPaymentsToggle(bool value)
	{
	}

	public virtual void OnFastScratchersToggle(bool value)
	{
	}

	public virtual void SetToAlmostLevel5()
	{
	}

	public virtual void SetToMidLevelUser()
	{
	}

	public virtual void SetToHighLevelUser()
	{
	}

	public virtual void ForceResetDailyGoals()
	{
	}

	public virtual void ForceResetWeeklyGoals()
	{
	}

	public virtual void ForceResetAllTimeGoals()
	{
	}

	public virtual void AlmostCompleteDailyGoals()
	{
	}

	public virtual void AlmostCompleteWeeklyGoals()
	{
	}

	public virtual void AlmostCompleteAllTimeGoals()
	{
	}

	public virtual void AlmostExpireDailyGoals()
	{
	}

	public virtual void AlmostExpireWeeklyGoals()
	{
	}

	public virtual void AddOneDailyBonusCherry()
	{
	}

	public virtual void AddCollection()
	{
	}

	public virtual void ResetSalesRecords()
	{
	}

	public virtual void ResetIAPRecord()
	{
	}

	public virtual void Add1ToIAPTotals()
	{
	}

	public virtual void Add10ToIAPTotals()
	{
	}

	public virtual void Add1ToIAPCounts()
	{
	}

	public virtual void SetLastIAPTimestamp10DaysBack()
	{
	}

	public virtual void ShowRateUsPrompt()
	{
	}

	public virtual void ClubDailyBonusInFiveMinutes()
	{
	}
}
