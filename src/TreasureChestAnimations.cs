/*
 * Keeps the chest animator's IsRecieving flag true for about one second after each TriggerReward,
 * counting down in Update. A new trigger during that second starts the count again.
 */
using UnityEngine;

public class TreasureChestAnimations : MonoBehaviour
{
    private const float RECIEVETIME = 1f;
    private Animator ChestAnimator;
    private float recieveCounter;
    private bool isRecieving;

    private void Awake()
    {
        ChestAnimator = GetComponent<Animator>();
    }

    public void TriggerReward()
    {
        ChestAnimator.SetBool("IsRecieving",true);
        isRecieving = true;
        recieveCounter = RECIEVETIME;
    }

    private void Update()
    {
        if(isRecieving)
        {
            if(recieveCounter>0)
            {
                recieveCounter -= Time.deltaTime;
            }
            else
            {
                isRecieving = false;
                ChestAnimator.SetBool("IsRecieving", false);
            }
        }
    }
}
