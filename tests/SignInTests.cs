using System.Threading.Tasks;
using Xunit;

namespace FenviDex.Tests
{
    [Collection("RTST")]
    public class SignInTests
    {
        private readonly StandInServerFixture m_server;

        public SignInTests(StandInServerFixture server)
        {
            m_server = server;
        }

        [Fact]
        public async Task SignsInAndRefusesAWrongPassword()
        {
            Network network = new Network();

            responseJson accepted = await network.Authenticate("devon", "devon-pass", false);
            Assert.True(accepted.success);
            Assert.Equal("devon", accepted.user);
            Assert.Equal(ResponseState.SUCCESS, network.GetResponseState());

            responseJson refused = await network.Authenticate("devon", "wrong", false);
            Assert.False(refused.success);
            Assert.False(string.IsNullOrEmpty(refused.error));
            Assert.NotEqual(ResponseState.SUCCESS, network.GetResponseState());
        }
    }
}
