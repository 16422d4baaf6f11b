using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CrystalHelperTests
{
    private static CrystalHelper LoadCrystal()
    {
        CrystalHelper crystal = null;
        Scene.Load(() =>
        {
            var go = new GameObject("Crystal1");
            go.AddComponent<Image>();
            go.AddComponent<PhotonView>();
            crystal = go.AddComponent<CrystalHelper>();
            crystal.anim = go.AddComponent<Animator>();
            crystal.movementAnim = new GameObject("Movement").AddComponent<Animator>();
            crystal.sprites = new[] { new Sprite() };
        });
        return crystal;
    }

    [Fact]
    public void StateChangeIsSentAsAnRpcInARoom()
    {
        CrystalHelper crystal = LoadCrystal();
        PhotonNetwork.offlineMode = true;
        PhotonNetwork.CreateRoom("room");

        crystal.Activate();

        Assert.Equal(CrystalHelper.CrystalState.Activate, crystal.State);
        Assert.True(crystal.anim.WasTriggered("Activate"));
    }

    [Fact]
    public void StateChangeIsAppliedLocallyWhenNotConnected()
    {
        CrystalHelper crystal = LoadCrystal();

        crystal.Selecting();

        Assert.Equal(CrystalHelper.CrystalState.Selecting, crystal.State);
    }

}
