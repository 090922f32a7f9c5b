using System.IO;
using System.Linq;
using System.Xml.Linq;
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
        private static readonly XNamespace vat = "http://www.minfin.fgov.be/VATConsignment";
        private static readonly XNamespace ico = "http://www.minfin.fgov.be/IntraConsignment";
        private static readonly XNamespace ic = "http://www.minfin.fgov.be/InputCommon";

        [Fact]
        public void BtwNumberUpperCasesThePrefixDropsDotsAndDashesAndSplits()
        {
            BtwNumber btwNumber = new BtwNumber("be0123.456-789");
            Assert.Equal("BE0123456789", btwNumber.ToString());
            Assert.Equal("BE", btwNumber.GetBtwNr_IsoCode());
            Assert.Equal("0123456789", btwNumber.GetBtwNrDigits());
        }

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
                CreateAangifte(1, 1);

                string bestand = werkmap.XmlBestand("BtwAangifte-0999888777");
                XElement consignment = XElement.Load(bestand);
                XElement representativeID = consignment.Element(vat + "Representative").Element(ic + "RepresentativeID");
                Assert.Equal("0999888777", representativeID.Value);
                Assert.Equal("TIN", (string)representativeID.Attribute("identificationType"));
                Assert.Equal("031112233", consignment.Element(vat + "Representative").Element(ic + "Phone").Value);
                XElement declaration = consignment.Element(vat + "VATDeclaration");
                Assert.Equal("0123456789", declaration.Element(vat + "Declarant").Element(ic + "VATNumber").Value);
                Assert.Equal(new[] { "3=100", "54=12.35", "71=5" }, declaration.Element(vat + "Data").Elements(vat + "Amount").Select(a => (string)a.Attribute("GridNumber") + "=" + a.Value));
                XElement ask = declaration.Element(vat + "Ask");
                Assert.Equal(new[] { "NO", "NO" }, new[] { (string)ask.Attribute("Restitution"), (string)ask.Attribute("Payment") });
            }
        }

        [Fact]
        public void AangifteWithBothQuarterAndMonthWritesNoFileAndLogsWhy()
        {
            using (Werkmap werkmap = new Werkmap())
            {
                LogDordarel.Instance.Close();
                CreateAangifte(4, 4);

                Assert.Null(werkmap.XmlBestand("BtwAangifte"));
                Assert.Contains("BTW-aangifte bevat zowel kwartaal als maand", Werkmap.Log());
            }
        }

        [Fact]
        public void IntralistingSumsRoundedAmountsRestartsClientNumbersAndKeepsAnUnknownCountry()
        {
            using (Werkmap werkmap = new Werkmap())
            {
                LogDordarel.Instance.Close();
                CreateIntralisting(1, 2);

                XElement[] listings = XElement.Load(werkmap.XmlBestand("BtwIntralisting")).Elements(ico + "IntraListing").ToArray();
                Assert.Equal(new[] { "20.00", "6" }, listings.Select(l => (string)l.Attribute("AmountSum")));
                Assert.Equal(new[] { "1", "2" }, listings[1].Elements(ico + "IntraClient").Select(c => (string)c.Attribute("SequenceNumber")));
                Assert.Equal("123", listings[1].Element(ico + "IntraClient").Element(ico + "CompanyVATNumber").Value);
                Assert.Contains("XX", Werkmap.Log());
            }
        }

        [Fact]
        public void IntralistingWithoutClientsFailsValidationAndLogsWhy()
        {
            using (new Werkmap())
            {
                LogDordarel.Instance.Close();
                CreateIntralisting(3, 3);

                Assert.Contains("ClientsNbr", Werkmap.Log());
            }
        }
    }
}
