using UnityEngine;
using Xunit;

/// <summary>The start screen.</summary>
public class ScreenTests
{
    [Fact]
    public void OnlineTheStartScreenOpensTheMenuAfter5Seconds()
    {
        Play.Start("NetworkConnection");
        Play.Run("wait 4.9");
        Assert.Equal(("NetworkConnection", "Connecting to network..."), (Engine.sceneName, Play.Text("retryText")));
        Play.Run("wait 0.2");
        Assert.Equal("Menu", Engine.sceneName);
    }
}
