using Xunit;

namespace WelbeVel.Tests
{
    public class BootTests : GameTest
    {
        [Fact]
        public void FirstSceneSignsInLoadsTheSavesAndAsksForSceneOne()
        {
            Assert.Equal("1", Program.Boot(900));
            Assert.True(UnityEngine.Social.localUser.authenticated);
            Assert.True(WelbeVel.Cloud.CloudDatabase.Instance.LoadComplete);
        }
    }
}
