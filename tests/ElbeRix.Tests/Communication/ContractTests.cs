/*
 * Checks two contracts the flow server relies on. First, a response wrapper that is serialized and
 * read back through the JSON serializer keeps either its result or its failure reason. Second, the
 * access-level enum compares in the order the handlers use. Each test builds its values and
 * asserts on them, and nothing is shared between the tests.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Framework.Json;
using Xunit;

namespace ElbeRix.Tests.Communication
{
    public class ContractTests
    {
        [Fact]
        public void ResponsesSurviveTheServersJsonAsResultOrFailure()
        {
            var serializer = new JsonDotNetSerializer();
            var ok = serializer.Deserialize<FlowServerResponse<SharedSession>>(
                serializer.Serialize(new FlowServerResponse<SharedSession>(new SharedSession { AccessLevel = SharedAccessLevel.Designer })));
            Assert.True(ok.IsSuccess);
            Assert.Equal(SharedAccessLevel.Designer, ok.Result.AccessLevel);

            var denied = serializer.Deserialize<FlowServerResponse<SharedSession>>(
                serializer.Serialize(new FlowServerResponse<SharedSession>(ServerFailure.AccessDenied("jane"))));
            Assert.True(denied.IsFailure);
            Assert.Equal(FlowServerFailureReason.AccessDenied, denied.Failure.Reason);
        }

        [Fact]
        public void AccessLevelsOrderAsTheHandlersCompareThem()
        {
            // The handlers refuse a user whose level is below the required one.
            Assert.True(SharedAccessLevel.Blocked < SharedAccessLevel.Guest);
            Assert.True(SharedAccessLevel.Guest < SharedAccessLevel.User);
            Assert.True(SharedAccessLevel.User < SharedAccessLevel.Designer);
            Assert.True(SharedAccessLevel.Designer < SharedAccessLevel.ADMINISTRATION);
            // Connect does not sort above Designer, so a requirement of Connect is met by a
            // Designer.
            Assert.False(SharedAccessLevel.Designer < SharedAccessLevel.Connect);
            // Both names hold one value, so either passes every comparison in the same way.
            Assert.Equal(SharedAccessLevel.Administrator, SharedAccessLevel.ADMINISTRATION);
        }
    }
}
