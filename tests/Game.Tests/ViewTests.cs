using UnityEngine;
using Velrilix.Library.Animation;
using Xunit;

// The view framework: animations advancing with the frames. AnimTestScene (first commit) is the
// scene script that creates the tween engine and updates it each frame.
[Collection("Start")]
public class ViewTests
{
    private static GameObject CreateAnimTestScene()
    {
        EngineLoop.Reset();
        new GameObject("AnimTestScene").AddComponent<AnimTestScene>();
        GameObject animatable = new GameObject("Animatable");
        EngineLoop.RunFrame();
        return animatable;
    }

    [Fact]
    public void ScaleReachesItsEndValueAndCallsBackAfterItsDuration()
    {
        GameObject animatable = CreateAnimTestScene();
        bool completed = false;

        VelrilixAnim.Get().Scale(animatable, Vector3.one, Vector3.one * 2f, 1f, () => completed = true);

        EngineLoop.RunFrames(15);
        Assert.False(completed);
        Assert.InRange(animatable.transform.localScale.x, 1.4f, 1.6f);

        EngineLoop.RunFrames(16);
        Assert.True(completed);
        Assert.Equal(Vector3.one * 2f, animatable.transform.localScale);
    }

    [Fact]
    public void ChainRunsItsStepsInTurnAndCallsBackAfterTheLast()
    {
        GameObject animatable = CreateAnimTestScene();
        bool completed = false;

        // A bounce as the game builds one: scale up, then settle back, one after the other.
        VelrilixAnim anim = VelrilixAnim.Get();
        VelrilixAnimChain chain = new VelrilixAnimChain();
        chain.Append(anim.GenerateScale(animatable, Vector3.one, Vector3.one * 2f, 0.5f),
            anim.GenerateScale(animatable, Vector3.one * 2f, Vector3.one, 0.5f));
        chain.OnComplete = () => completed = true;
        anim.AddAnimation(chain);

        EngineLoop.RunFrames(16);
        Assert.False(completed);
        Assert.InRange(animatable.transform.localScale.x, 1.8f, 2f);

        EngineLoop.RunFrames(16);
        Assert.True(completed);
        Assert.Equal(Vector3.one, animatable.transform.localScale);
    }
}
