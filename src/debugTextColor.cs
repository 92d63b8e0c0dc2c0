using UnityEngine;

/// <summary>
/// Cycles the text color through the gradient once every ten seconds.
/// </summary>
public class debugTextColor : MonoBehaviour
{
    public Gradient grad;
    UnityEngine.UI.Text mtext;
    float duration = 10.0f;
    // Use this for initialization
    void Awake()
    {
        mtext = GetComponent<UnityEngine.UI.Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // Time.timeSinceLevelLoad modulo 10, divided by 10, gives 0 to 1; 13.5 seconds maps to
        // 0.35.
        mtext.color = grad.Evaluate((Time.timeSinceLevelLoad % duration) / duration);
    }
}
