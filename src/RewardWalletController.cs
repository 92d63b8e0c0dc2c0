/*
 * Routes reward credits and their fly-to-wallet animations through a single wallet view that is
 * created on first use. Crediting records the inventory transaction first and then queues an
 * animation marked as already applied. The animate-only overloads queue animations with no
 * transaction. The purchase and sale overloads turn purchased cash and tokens into fixed-size
 * particle bursts from the centre of the screen.
 */
using System;
using UnityEngine;
using Velrilix.Core;
using Velrilix.Library.Animation;
using Velrilix.Library.IAP;

public class RewardWalletController : VelrilixController
{
    public RewardWalletView RewardWallet; 
    public const int DEFAULT_PARTICLE_QUANTITY = 25;

    /// <summary>
    /// Loads the view prefab on first use, so the other methods work before any view exists.
    /// </summary>
    public RewardWalletView GetRewardWalletView()
    {
        if (RewardWallet == null)
        {
            RewardWallet = RewardWalletView.InstantiateRewardWindowView("Prefabs/GameView/RewardWallet/WalletView");
        }

        return RewardWallet;
    }

    public void KeepWalletOpen(float _timeout = 10f)
    {
        RewardWalletView view = GetRewardWalletView();
        view.ForceOpen(_timeout);
    }

    /// <summary>
    /// A zero delay stops the forced open at once; any other delay is passed on as a new forced
    /// timeout.
    /// </summary>
    public void ForceCloseRewardWallet(float _delay = 0f)
    {
        RewardWalletView view = GetRewardWalletView();
        if (_delay == 0f)
        {
            view.StopForcedOpen();
        }
        else
        {
            view.SetForcedTimeout(_delay);
        }
    }

    public void CreditToRewardWallet(string key, int amount, Vector3 particleSpawnPos, string event_name, string source_sink, Action onComplete = null)
    {
        BingoPop.Get().Inventory.Transaction(key, amount, event_name, source_sink);
        GetRewardWalletView().AddAnimation(key, amount, particleSpawnPos, event_name, source_sink, true, onComplete);
    }

    // alreadyApplied is true if the reward has already been credited and only the animation is wanted.
	public void AnimateToRewardWallet(string key, int amount, Vector3 particleSpawnPos, bool alreadyApplied = false, Action onComplete = null)
    {
        GetRewardWalletView().AddAnimation(key, amount, particleSpawnPos, "no_event", "no_source", alreadyApplied, onComplete);
    }
    
    /// <summary>
    /// Only the cash and tokens keys animate, each with 25 particles instead of the purchased
    /// amount. Other keys are skipped, and the same onComplete is passed to each animation queued.
    /// </summary>
    public void AnimateToRewardWallet(VelrilixPurchasePayload payload, bool alreadyApplied = false, Action onComplete = null)
    {
        // Centre of the main camera's pixel area, used as the spawn point for every particle
        // burst.
        Vector3 particlePos = new Vector3(Camera.main.pixelWidth / 2, Camera.main.pixelHeight / 2, -1.0f);
        foreach(string key in payload.items.Keys)
        {
            if(key == "cash")
            {
                AnimateToRewardWallet("cash", DEFAULT_PARTICLE_QUANTITY, particlePos, alreadyApplied, onComplete);
            }
            else if(key == "tokens")
            {
                AnimateToRewardWallet("tokens", DEFAULT_PARTICLE_QUANTITY, particlePos, alreadyApplied, onComplete);
            }
        }
    }

    public void AnimateToRewardWallet(Velrilix.Framework.Casual.Sales.DynamicSaleItem saleable, bool alreadyApplied = false, Action onComplete = null)
    {
        Vector3 particlePos = new Vector3(Camera.main.pixelWidth / 2, Camera.main.pixelHeight / 2, -1.0f);
        if (saleable != null)
        {
            foreach (Velrilix.Framework.Casual.Sales.Product product in saleable.GetProducts())
            {
                if (product.ItemName == "cash")
                {
                    AnimateToRewardWallet("cash", DEFAULT_PARTICLE_QUANTITY, particlePos, alreadyApplied, onComplete);
                }
                else if (product.ItemName == "tokens")
                {
                    AnimateToRewardWallet("tokens", DEFAULT_PARTICLE_QUANTITY, particlePos, alreadyApplied, onComplete);
                }
            }
        }
    }

    /// <summary>
    /// Checks the field directly, so fast-tracking never creates a view.
    /// </summary>
    public void FastTrackAnimations()
    {
        if (RewardWallet != null)
        {
            GetRewardWalletView().FastTrack();
        }
    }
}
