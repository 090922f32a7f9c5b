/*
 * Builds Intervat XML from the databases of the Werkmap fixture and checks VAT number parsing, the
 * VAT return with its grid amounts and filer details, and the intra-community listing with its
 * sums and client numbering. Each test runs inside a fresh Werkmap, which makes its folder
 * current, so the builders read the fixture data and write their XML there. Failure cases expect
 * an exception, no file, and no flags on the in-memory rows. Where the log is checked, it is
 * closed first so that Werkmap.Log reads only that test's lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;
using Dordarel.Configuration;
using Dordarel.Intervat;
using Dordarel.Intervat.XML;
using Dordarel.Intervat.XML2;
using Dordarel.OleDbData;
using Xunit;

namespace Dordarel.Tests
{
    public class IntervatTests
    {
        /// <summary>
        /// XML namespaces for the consignment, the intra-listing and the shared input elements,
        /// used to reach elements of the written files.
        /// </summary>
        private static readonly XNamespace vat = "http://www.minfin.fgov.be/VATConsignment";
        private static readonly XNamespace ico = "http://www.minfin.fgov.be/IntraConsignment";
        private static readonly XNamespace ic = "http://www.minfin.fgov.be/InputCommon";

        [Fact]
        public void BtwNumberUpperCasesThePrefixDropsDotsAndDashesAndSplits()
        {
            // Worked example: "be0123.456-789" loses its dot and dash and gets an upper-case
            // prefix, then splits into the code BE and the ten digits.
            BtwNumber btwNumber = new BtwNumber("be0123.456-789");
            Assert.Equal("BE0123456789", btwNumber.ToString());
            Assert.Equal("BE", btwNumber.GetBtwNr_IsoCode());
            Assert.Equal("0123456789", btwNumber.GetBtwNrDigits());
        }

        /// <summary>
        /// Takes the first filer row and filer 1's returns with IDs in the range; user 0 means the
        /// rows of every user, as OleDbDataTests checks.
        /// </summary>
        private static void CreateAangifte(int beginID, int endID)
        {
            BtwAangifteDataController controller = new BtwAangifteDataController();
            new IntervatBtwAangifteBuilder(controller).Create(controller.GetAangever().First(), controller.GetBTWaangifte(1, beginID, endID, 0));
        }

        private static void CreateIntralisting(int beginID, int endID)
        {
            BtwIntralistingDataController controller = new BtwIntralistingDataController();
            new IntervatBTWintralistingBuilder(controller).Create(controller.GetAangever().First(), controller.GetBtwIntralisting(1, beginID, endID, 0));
        }

        [Fact]
        public void AangifteKeepsGrid71Over72RoundsAmountsAndNamesTheFileAfterTheRepresentative()
        {
            using (Werkmap werkmap = new Werkmap())
            {
                // The file name carries 0999888777, the digits of the filer's own number
                // BE0999.888.777, which is also written as the Representative; the declarant is
                // the return's be0123.456.789.
                CreateAangifte(1, 1);

                string bestand = werkmap.XmlBestand("BtwAangifte-0999888777");
                XElement consignment = XElement.Load(bestand);
                XElement representativeID = consignment.Element(vat + "Representative").Element(ic + "RepresentativeID");
                Assert.Equal("0999888777", representativeID.Value);
                Assert.Equal("TIN", (string)representativeID.Attribute("identificationType"));
                // The phone 03/111.22.33 is written with its slash and dots dropped.
                Assert.Equal("031112233", consignment.Element(vat + "Representative").Element(ic + "Phone").Value);
                XElement declaration = consignment.Element(vat + "VATDeclaration");
                Assert.Equal("0123456789", declaration.Element(vat + "Declarant").Element(ic + "VATNumber").Value);
                // Return 1 holds D3 100, D54 12.3456, D71 5 and D72 7: D54 is rounded to 12.35,
                // and only grid 71 is written, not 72.
                Assert.Equal(new[] { "3=100", "54=12.35", "71=5" }, declaration.Element(vat + "Data").Elements(vat + "Amount").Select(a => (string)a.Attribute("GridNumber") + "=" + a.Value));
                XElement ask = declaration.Element(vat + "Ask");
                // Neither restitution nor payment is asked for in this return.
                Assert.Equal(new[] { "NO", "NO" }, new[] { (string)ask.Attribute("Restitution"), (string)ask.Attribute("Payment") });
            }
        }

        [Fact]
        public void AangifteWithBothQuarterAndMonthWritesNoFileAndLogsWhyAndOneWithoutAmountsFlagsNothing()
        {
            using (Werkmap werkmap = new Werkmap())
            {
                // Closed first so that Log() returns only what this test writes.
                LogDordarel.Instance.Close();
                // Return 4 has both quarter 2 and month 6, which must be refused before any file
                // is written.
                Assert.Throws<ArgumentException>(() => CreateAangifte(4, 4));

                Assert.Null(werkmap.XmlBestand("BtwAangifte"));
                Assert.Contains("BTW-aangifte bevat zowel kwartaal als maand", Werkmap.Log());

                // Without amounts the return fails the schema once the file is written.
                werkmap.Sql("BTWaangifte", "UPDATE BTWaangifte SET Maand = NULL, D3 = NULL WHERE BTWaangifteID = @0", 4);
                // A new controller reads the changed row, so return 4 now has only quarter 2 and
                // no amounts.
                BtwAangifteDataController controller = new BtwAangifteDataController();
                BTWaangifteDataSet.AangeverRow aangever = controller.GetAangever().First();
                BTWaangifteDataSet.BTWaangifteDataTable aangiften = controller.GetBTWaangifte(1, 4, 4, 0);
                Assert.Throws<XmlSchemaValidationException>(() => new IntervatBtwAangifteBuilder(controller).Create(aangever, aangiften));
                // These rows are in memory, so the checks show that Verwerkt and the filer's last
                // file name stay unset when validation fails.
                Assert.False(aangiften.First().Verwerkt);
                Assert.Null(aangever.LaatsteAangifteBestand);
            }
        }

        [Fact]
        public void IntralistingSumsRoundedAmountsRestartsClientNumbersAndRefusesAnUnknownCountryOrCode()
        {
            using (Werkmap werkmap = new Werkmap())
            {
                // Listings 1 and 2 both have clients.
                CreateIntralisting(1, 2);

                XElement[] listings = XElement.Load(werkmap.XmlBestand("BtwIntralisting")).Elements(ico + "IntraListing").ToArray();
                // Listing 1 has 10.005 twice, and the expected 20.00 means each amount is rounded
                // to 10.00 before summing; listing 2 gives 5 + 1, written as 6.
                Assert.Equal(new[] { "20.00", "6" }, listings.Select(l => (string)l.Attribute("AmountSum")));
                // Client sequence numbers start again at 1 in the second listing.
                Assert.Equal(new[] { "1", "2" }, listings[1].Elements(ico + "IntraClient").Select(c => (string)c.Attribute("SequenceNumber")));
                // FR123 is written without its country prefix.
                Assert.Equal("123", listings[1].Element(ico + "IntraClient").Element(ico + "CompanyVATNumber").Value);

                // Detail 3 gets a number with no country prefix, and then FR123 with the
                // lower-case code t; either one must make the whole build throw ArgumentException.
                werkmap.Sql("BTWintralisting", "UPDATE BTWintralistingDetail SET BTWnr = @0 WHERE BTWintralistingDetailID = @1", "123456789B01", 3);
                Assert.Throws<ArgumentException>(() => CreateIntralisting(1, 2));
                werkmap.Sql("BTWintralisting", "UPDATE BTWintralistingDetail SET BTWnr = @0, Code = @1 WHERE BTWintralistingDetailID = @2", "FR123", "t", 3);
                Assert.Throws<ArgumentException>(() => CreateIntralisting(1, 2));
            }
        }

        [Fact]
        public void IntralistingWithoutClientsFailsValidationLogsWhyAndFlagsNothing()
        {
            using (new Werkmap())
            {
                LogDordarel.Instance.Close();
                BtwIntralistingDataController controller = new BtwIntralistingDataController();
                BTWintralistingDataSet.AangeverRow aangever = controller.GetAangever().First();
                // Listing 3 has no detail rows, so its ClientsNbr fails the schema, and the log
                // names that attribute.
                BTWintralistingDataSet.BTWintralistingDataTable listings = controller.GetBtwIntralisting(1, 3, 3, 0);
                Assert.Throws<XmlSchemaValidationException>(() => new IntervatBTWintralistingBuilder(controller).Create(aangever, listings));

                Assert.Contains("ClientsNbr", Werkmap.Log());
                // As with the return, the in-memory rows stay unflagged after the failed
                // validation.
                Assert.False(listings.First().Verwerkt);
                Assert.Null(aangever.LaatsteAangifteBestand);
            }
        }
    }
}
