/*
 * Checks three framework helpers on their own. It round-trips a push notification model through
 * the server's JSON serializer, takes the branches of the Maybe and Either types, and runs the AES
 * string encryption and the password hash helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ElbeRix.Cryptography;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Util;
using ElbeRix.PushService.Shared.Enums.v1_0;
using ElbeRix.PushService.Shared.Models.v1_0;
using Xunit;

namespace ElbeRix.Tests.Framework
{
    public class FrameworkTests
    {
        [Fact]
        public void PushModelSurvivesTheServersJsonRoundTrip()
        {
            var serializer = new JsonDotNetSerializer();
            var sent = new PushNotificationModel("title", "body", "icon", "#fff", Guid.NewGuid(), Guid.NewGuid(),
                default(PushNotificationType), "7", new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("android", "tok") }, "1.0");
            // Serialize leaves the stream at its end, so Position must be reset to 0 before
            // Deserialize can read from the start.
            var stream = new MemoryStream();
            serializer.Serialize(sent, stream);
            stream.Position = 0;

            var read = serializer.Deserialize<PushNotificationModel>(stream);

            Assert.Equal(sent.ExecutionId, read.ExecutionId);
            Assert.Equal("tok", read.Tokens[0].Value);
            // A null string deserializes to null instead of throwing.
            Assert.Null(serializer.Deserialize<PushNotificationModel>((string)null));
        }

        [Fact]
        public void MaybeAndEitherTakeTheirBranches()
        {
            // FirstOrNone yields 2, the first element above 1. Otherwise supplies 0 only when
            // there is no match.
            Assert.Equal(2, new[] { 1, 2 }.FirstOrNone(i => i > 1).Otherwise(0));
            // The factory form of Otherwise runs its function for an empty Maybe.
            Assert.Equal("x", Actually.No<string>().Otherwise(() => "x"));
            Assert.Equal("a!", Actually.Yes("a").Select(v => v + "!").Otherwise(""));

            // Either values come from implicit conversion. A string becomes the right side and an
            // int becomes the left side.
            Either<int, string> right = "r";
            Either<int, string> left = 5;
            Assert.Equal("r", right.Match(i => "i", s => s));
            // Left() of a right value is empty, and for a left value it yields the stored int
            // through TryGetValue.
            Assert.True(right.Left().IsNone());
            Assert.True(left.Left().TryGetValue(out var value) && value == 5);
        }

        [Fact]
        public void CryptoEncryptsDecryptsAndHashes()
        {
            // The key is given as a password string, and the cipher text has to differ from the
            // plain text.
            var cipher = Crypto.EncryptStringAES("hello", "key");
            Assert.NotEqual("hello", cipher);
            Assert.Equal("hello", Crypto.DecryptStringAES(cipher, "key"));
            // A wrong key gives null, or (when the padding happens to check out) other text.
            Assert.NotEqual("hello", Crypto.DecryptStringAESOrNull(cipher, "other"));

            // VerifyHash accepts the original password and rejects one that differs by a single
            // letter.
            var hash = HashProvider.ComputeHash("pw");
            Assert.True(HashProvider.VerifyHash("pw", hash));
            Assert.False(HashProvider.VerifyHash("px", hash));
        }
    }
}
