using Xunit;

namespace jalraDex.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheLaunchPage()
        {
            using var app = new AppRun();
            string screen = app.Run("screen");

            Assert.Contains("\"Welcome to\"", screen);
            Assert.Contains("\"CREATE NEW ACCOUNT\"", screen);
            Assert.Contains("\"USE EXISTING ACCOUNT\"", screen);
            Assert.DoesNotContain("Exception", screen);
        }
    }
}
