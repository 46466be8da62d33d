using Xunit;

namespace Tests
{
    public class CheckTests
    {
        [Fact]
        public void CheckCompatibilityDataSucceeds()
        {
            Assert.Equal("{SUCCESS}", TestHost.Format(new TestHost().Run("CheckCompatibilityData")));
        }
    }
}
