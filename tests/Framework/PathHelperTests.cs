using System;
using System.IO;
using Xunit;
using ZALRELIN.Common;

namespace ZALRELIN.Tests.Framework
{
    public class PathHelperTests
    {
        [Fact]
        public void UnixPathKeepsSeparatorsWhereFileNamesLoseThem()
        {
            Assert.Equal("/tmp/a_b/c_d.jpg", UnixPath.ReplaceFileNameInvalidChars("/tmp/a:b/c?d.jpg", '_'));
            Assert.Equal("a_b_c.jpg", PathUtils.ReplaceFileNameInvalidChars("a/b:c.jpg", '_'));
            Assert.Equal("Media/DCIM/1.JPG", UnixPath.Combine("Media", "DCIM/", "1.JPG"));
        }

        [Fact]
        public void EpochSecondsRoundTrip()
        {
            // The manifest writer stores back the times it read.
            Assert.Equal(1234567890d, DateTimeUtils.ToEpoch1970(DateTimeUtils.DateTimeFrom1970(1234567890)));
            Assert.Equal(1234567890d, DateTimeUtils.ToEpoch1970(DateTimeUtils.DateTimeFromEpoch(1234567890, DateTimeKind.Utc)));
        }

        [Fact]
        public void PhoneNumbersMatchWhateverTheirFormatting()
        {
            Assert.True(PhoneNumberUtils.compare("+1 (555) 123-4567", "5551234567", false));
            Assert.False(PhoneNumberUtils.compare("5551234567", "5551234568"));
            Assert.False(PhoneNumberUtils.compare("10086", "110086", false));
        }
    }
}
