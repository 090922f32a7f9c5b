/*
 * Checks which returns GetBTWaangifte picks by filer, ID range and user, and that a failed save
 * reaches the caller.
 */
using System.Linq;
using Dordarel.OleDbData;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Dordarel.Tests
{
    public class OleDbDataTests
    {
        [Fact]
        public void GetBTWaangifteTakesTheFilersRowsInTheRangeForAllUsersOrOneAndUpdatePassesOnAFailedSave()
        {
            using (Werkmap werkmap = new Werkmap())
            {
                BtwAangifteDataController controller = new BtwAangifteDataController();
                // Filer 1 owns returns 1, 2 and 4: user 0 takes all three, user 1 drops return 2,
                // which belongs to user 2, and range 2 to 3 leaves only 2.
                Assert.Equal(new[] { 1, 2, 4 }, controller.GetBTWaangifte(1, 1, 4, 0).Select(r => (int)r["BTWaangifteID"]));
                Assert.Equal(new[] { 1, 4 }, controller.GetBTWaangifte(1, 1, 4, 1).Select(r => (int)r["BTWaangifteID"]));
                Assert.Equal(new[] { 2 }, controller.GetBTWaangifte(1, 2, 3, 0).Select(r => (int)r["BTWaangifteID"]));

                controller.GetAangever();
                controller.GetBTWaangifte(1, 1, 1, 0).First().Verwerkt = true;
                // The trigger aborts every update of the modified row, and Update must let the
                // SqliteException through.
                werkmap.Sql("BTWaangifte", "CREATE TRIGGER vergrendeld BEFORE UPDATE ON BTWaangifte BEGIN SELECT RAISE(ABORT, 'vergrendeld'); END");
                Assert.Throws<SqliteException>(() => controller.Update());
            }
        }
    }
}
