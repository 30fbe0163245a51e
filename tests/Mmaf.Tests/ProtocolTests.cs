using Protocol;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mmaf.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void TurnAddressesPutRoundAndTurnBeforeTheMatchAndUser()
        {
            Assert.Equal("https://api.fight-server.example/v3/skills/2/3/m1/u1", KimuraProtocol.PostInit("u1", "m1", 2, 3));
            Assert.Equal("https://api.fight-server.example/v3/koas/poll/1/2/3/m1/f1", KimuraProtocol.PollKoas("f1", 2, 3, 1, "m1"));
            Assert.Equal("https://api.fight-server.example/v3/match/who/m1/4/0", KimuraProtocol.PollAttackState("m1", 0, 4));
        }
    }
}
