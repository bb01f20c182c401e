/*
 * Checks that DatInfo turns a data title into its module name and back: the Int_ prefix is dropped
 * going one way and added going the other.
 */
using Xunit;
using XConsole;

namespace XConsole.Tests
{
    public class DataTests
    {
        [Fact]
        public void TitleAndModuleMapBothWays()
        {
            DatInfo datInfo = new DatInfo();
            Assert.Equal("EQB0", datInfo.GetModFromTitle("Int_EQB0"));
            // A name that already lacks the prefix comes back unchanged.
            Assert.Equal("EQB0", datInfo.GetModFromTitle("EQB0"));
            Assert.Equal("Int_EQB0", datInfo.GetTitleFromMod("EQB0"));
        }
    }
}
