using Xunit;

namespace ZALRELIN.Tests.Framework
{
    public class SmokeTests
    {
        [Fact]
        public void Runs() { Assert.True(true); }
    }
}
