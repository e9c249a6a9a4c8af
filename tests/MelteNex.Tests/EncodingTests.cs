using System;
using System.Linq;
using System.Text;
using CytaTro.Utils;
using Xunit;

namespace MelteNex.Tests
{
    public class EncodingTests
    {
        public class Holder
        {
            public RUSerializableDictionary<string, int> Map { get; set; }

            public string After { get; set; }
        }

        [Fact]
        public void Base32EncodesRfcVectorAndRoundTripsEveryPaddingLength()
        {
            Assert.Equal("NBSWY3DP", Base32.ToBase32String(Encoding.ASCII.GetBytes("hello")));
            Assert.Equal("hello", Encoding.ASCII.GetString(Base32.FromBase32String("nbswy3dp")));

            for (int length = 1; length <= 11; length++)
            {
                byte[] bytes = Enumerable.Range(0, length).Select(i => (byte)(255 - i * 37)).ToArray();
                Assert.Equal(bytes, Base32.FromBase32String(Base32.ToBase32String(bytes)));
            }

            Assert.Throws<ArgumentException>(() => Base32.FromBase32String("NBSW1"));
        }

        [Fact]
        public void ShortUuidIs26LowerCaseCharsAndRoundTrips()
        {
            var guid = Guid.Parse("f81d4fae-7dec-11d0-a765-00a0c91e6bf6");

            string shortId = ShortUUID.ToShortUUID(guid);

            Assert.Equal(26, shortId.Length);
            Assert.Equal(shortId.ToLowerInvariant(), shortId);
            Assert.Equal(guid, ShortUUID.ToGuid(shortId));
            Assert.Throws<ArgumentOutOfRangeException>(() => ShortUUID.ToGuid(shortId.Substring(1)));
        }

        [Fact]
        public void SerializableDictionaryRoundTripsAndLeavesFollowingMembersIntact()
        {
            var holder = new Holder
            {
                Map = new RUSerializableDictionary<string, int> { ["one"] = 1, ["minus"] = -5, ["a b&c"] = 42 },
                After = "tail",
            };
            var empty = new Holder { Map = new RUSerializableDictionary<string, int>(), After = "tail" };

            Holder back = RUSerialization.Deserialize<Holder>(RUSerialization.Serialize(holder));
            Holder backEmpty = RUSerialization.Deserialize<Holder>(RUSerialization.Serialize(empty));

            Assert.Equal(holder.Map.OrderBy(p => p.Key), back.Map.OrderBy(p => p.Key));
            Assert.Equal("tail", back.After);
            Assert.Empty(backEmpty.Map);
            Assert.Equal("tail", backEmpty.After);
        }

        [Fact]
        public void ScriptShebangIsDetectedAndTakenBeforeTheInterpreterMarker()
        {
            Assert.True(RoyalDynamicFolderUtils.ScriptStartsWithShebang("  #!/usr/bin/env bash\n#!python\nprint(1)", out string shebang));
            Assert.Equal("#!/usr/bin/env bash\n", shebang);

            Assert.True(RoyalDynamicFolderUtils.ScriptStartsWithShebang("#!/bin/sh\necho hi", out shebang));
            Assert.Equal(string.Empty, shebang);

            Assert.False(RoyalDynamicFolderUtils.ScriptStartsWithShebang("print('no shebang')\n#!python", out shebang));
            Assert.Equal(string.Empty, shebang);
        }
    }
}
