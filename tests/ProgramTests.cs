/*
 * Checks Program's static members directly: settings that read as on until stored off, random code
 * generation, the machine code's format and the unregistered state.
 */
using System.Linq;
using Xunit;

namespace GetUpdate.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void SettingsAreOnUntilStoredOff()
        {
            // The test runs without a settings file so that default values are seen; the old file
            // is put back afterwards.
            UI.WithoutSettings(() =>
            {
                Assert.True(Program.getSettingVal("SHWNSTD"));
                Program.setSettingVal("SHWNSTD", false);
                Assert.False(Program.getSettingVal("SHWNSTD"));
                // Storing one key off leaves the other keys at their default of on.
                Assert.True(Program.getSettingVal("SHWTRCN"));
                Program.setSettingVal("SHWNSTD", true);
                Assert.True(Program.getSettingVal("SHWNSTD"));
            });
        }

        [Fact]
        public void RandomCodeHasTheLengthAskedAndOnlyDigitsAndCapitals()
        {
            string code = Program.CreateRandomCode(500);
            Assert.Equal(500, code.Length);
            Assert.All(code, c => Assert.True(char.IsDigit(c) || (c >= 'A' && c <= 'Z')));
            // More than 20 distinct characters out of 500 shows the generator is not stuck on a
            // few values.
            Assert.True(code.Distinct().Count() > 20);
            // strRndCode keeps its own length of 10 whatever length was just asked for.
            Assert.Equal(10, Program.strRndCode.Length);
        }

        [Fact]
        public void MachineCodeIsThirtyTwoHexDigits()
        {
            Assert.Matches("^[0-9A-F]{32}$", Program.strMachinCode);
        }

        [Fact]
        public void LicenceCheckRefuses()
        {
            Assert.False(Program.registeredVer);
        }
    }
}
