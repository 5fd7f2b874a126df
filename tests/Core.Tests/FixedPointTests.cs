using CalteZa.Common;
using NUnit.Framework;

namespace Core.Tests
{
    public class FixedPointTests
    {
        [Test]
        public void ExactStringRoundTrips()
        {
            Assert.AreEqual("0.1000000000000000055511151231257827021181583404541015625", DoubleConverter.ToExactString(0.1));
            Assert.AreEqual("-1.5", DoubleConverter.ToExactString(-1.5));
        }
    }
}
