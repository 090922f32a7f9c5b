/*
 * Runs the built Valsavan-e.Intervat.exe under mono through Werkmap.Start, as a user would. Each
 * test checks the exit code, the XML file written and the flags saved in the databases. The
 * arguments are a command, a filer and a range of IDs. A second run on a failing row must exit
 * with 1 and leave everything saved by the first run as it was.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Dordarel.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void AangifteWritesBothReturnsOfTheFilerInTheRangeAndFlagsThem()
        {
            using (Werkmap werkmap = new Werkmap())
            {
                // Filer 1's rows in the range 1 to 3 are return 1 (quarter 1) and return 2 (month
                // 3); return 3 belongs to filer 2.
                Assert.Equal(0, werkmap.Start("aangifte 1 1 3"));

                string bestand = werkmap.XmlBestand("BtwAangifte");
                XElement consignment = XElement.Load(bestand);
                XNamespace vat = "http://www.minfin.fgov.be/VATConsignment";
                Assert.Equal(vat + "VATConsignment", consignment.Name);
                Assert.Equal("2", (string)consignment.Attribute("VATDeclarationsNbr"));
                Assert.Equal("1", consignment.Element(vat + "VATDeclaration").Element(vat + "Period").Element(vat + "Quarter").Value);
                Assert.Equal("3", consignment.Elements(vat + "VATDeclaration").Last().Element(vat + "Period").Element(vat + "Month").Value);
                // A failing return ends with 1 and saves nothing.
                Assert.Equal(1, werkmap.Start("aangifte 1 4 4"));
                // Only the first run's returns are flagged, and the filer's last file is still the
                // first file, stored as a path relative to the working folder.
                Assert.Equal("1,2", werkmap.Sql("BTWaangifte", "SELECT group_concat(BTWaangifteID) FROM BTWaangifte WHERE Verwerkt = 1"));
                Assert.Equal(@".\" + Path.GetFileName(bestand), werkmap.Sql("BTWaangifte", "SELECT LaatsteAangifteBestand FROM Aangever WHERE AangeverID = 1"));
            }
        }

        [Fact]
        public void IntralistingWritesTheListingsWithTheirClientsAndFlagsThem()
        {
            using (Werkmap werkmap = new Werkmap())
            {
                // The first client nl123456789B01 comes out with issuer NL and number
                // 123456789B01, and its listing's two amounts of 10.005 sum to 20.00.
                Assert.Equal(0, werkmap.Start("intralisting 1 1 2"));

                string bestand = werkmap.XmlBestand("BtwIntralisting");
                XElement consignment = XElement.Load(bestand);
                XNamespace ico = "http://www.minfin.fgov.be/IntraConsignment";
                Assert.Equal("2", (string)consignment.Attribute("IntraListingsNbr"));
                XElement listing = consignment.Element(ico + "IntraListing");
                Assert.Equal("2", (string)listing.Attribute("ClientsNbr"));
                Assert.Equal("20.00", (string)listing.Attribute("AmountSum"));
                XElement client = listing.Element(ico + "IntraClient");
                Assert.Equal("NL", (string)client.Element(ico + "CompanyVATNumber").Attribute("issuedBy"));
                Assert.Equal("123456789B01", client.Element(ico + "CompanyVATNumber").Value);
                // A listing that fails the schema ends with 1 and saves nothing.
                Assert.Equal(1, werkmap.Start("intralisting 1 3 3"));
                // Listing 3 has no clients and failed the schema, so only listings 1 and 2 are
                // flagged.
                Assert.Equal("1,2", werkmap.Sql("BTWintralisting", "SELECT group_concat(BTWintralistingID) FROM BTWintralisting WHERE Verwerkt = 1"));
                Assert.Equal(@".\" + Path.GetFileName(bestand), werkmap.Sql("BTWintralisting", "SELECT LaatsteAangifteBestand FROM Aangever WHERE AangeverID = 1"));
            }
        }

        [Fact]
        public void WrongArgumentsGiveANonZeroExit()
        {
            using (Werkmap werkmap = new Werkmap())
            {
                // "x" is not a valid ID, so the run must fail.
                Assert.NotEqual(0, werkmap.Start("aangifte 1 x 3"));
            }
        }
    }
}
