using Xunit;
namespace Quarebex.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Config_IsLoaded()
        {
            Assert.Equal("fe", System.Configuration.ConfigurationManager.AppSettings["BaseStorage"]);
        }
    }
}
