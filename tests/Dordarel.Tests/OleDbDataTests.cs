using System.Linq;
using Dordarel.OleDbData;
using Xunit;

namespace Dordarel.Tests
{
    public class OleDbDataTests
    {
        [Fact]
        public void GetBTWaangifteTakesTheFilersRowsInTheRangeForAllUsersOrOne()
        {
            using (new Werkmap())
            {
                BtwAangifteDataController controller = new BtwAangifteDataController();
                Assert.Equal(new[] { 1, 2, 4 }, controller.GetBTWaangifte(1, 1, 4, 0).Select(r => (int)r["BTWaangifteID"]));
                Assert.Equal(new[] { 1, 4 }, controller.GetBTWaangifte(1, 1, 4, 1).Select(r => (int)r["BTWaangifteID"]));
                Assert.Equal(new[] { 2 }, controller.GetBTWaangifte(1, 2, 3, 0).Select(r => (int)r["BTWaangifteID"]));
            }
        }
    }
}
