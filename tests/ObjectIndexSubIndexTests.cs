/*
 * Checks that ObjectIndexSubIndex parses hex and decimal indices with an optional sub-index, and
 * that Equals compares both the index and whether a sub-index is present.
 */
using MelnoRio.Powerlink.ControlsAndDialogs;
using Xunit;

namespace MelnoRio.Powerlink.Tests
{
    public class ObjectIndexSubIndexTests
    {
        [Fact]
        public void ParsesIndexAndSubIndexAndComparesBothParts()
        {
            var full = new ObjectIndexSubIndex("0x1600:3");
            Assert.Equal(0x1600u, full.ObjectIndex);
            Assert.Equal(3u, full.SubObjectIndex);
            Assert.True(full.HasSubIndex);
            Assert.Equal(0x1Au, Utilities.ConvertToUInt(":1A"));

            var indexOnly = new ObjectIndexSubIndex("5632");
            Assert.False(indexOnly.HasSubIndex);
            // 5632 is 0x1600 in decimal; an index without a sub-index is not equal to one with
            // sub-index 0.
            Assert.False(indexOnly.Equals(new ObjectIndexSubIndex("5632:0")));
            Assert.True(full.Equals(new ObjectIndexSubIndex("5632:3")));
        }
    }
}
