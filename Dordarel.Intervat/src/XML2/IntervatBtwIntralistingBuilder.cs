/*
 * Turns a declarant row and a table of intralisting rows into one IntraConsignment and writes it
 * as a single XML file under the configured XML path. For each listing row, Create asks the data
 * controller for its detail rows, turns each into a client, and totals the clients' rounded
 * amounts into the listing. The consignment then goes to BTWintralistingXmlBuilder, which writes
 * and validates it through one open stream. Only after both succeed are the listings flagged as
 * processed and the path stored on the declarant row. Failures are logged and rethrown.
 */
using System;
using System.Linq;

using System.IO;
using System.Xml.Schema;

using Dordarel.OleDbData;
using Dordarel.OleDbData.BTWintralistingDataSetTableAdapters;



using Dordarel.Configuration;
using System.Data;


namespace Dordarel.Intervat.XML2
{
    public class IntervatBTWintralistingBuilder
    {
        #region Fields and Properties
        private BtwIntralistingDataController dataController;

        /// <summary>
        /// Set only by the constructor and never null; Create depends on it to fetch each listing's
        /// detail rows.
        /// </summary>
        public BtwIntralistingDataController DataController
        {
            get { return dataController; }
            private set
            {
                if (value == null)
                    throw new ArgumentNullException("BTW-intralisting DataController cannot be null");
                dataController = value;
            }
        }
        #endregion Fields and Properties



        #region Constructors
        /// <summary>
        /// Constructor for this class. Recieves an instance of a data controller.
        /// </summary>
        /// <param name="dataController">
        /// DataController that holds interface to the database.
        /// </param>
        public IntervatBTWintralistingBuilder(BtwIntralistingDataController dataController)
        {
            DataController = dataController;
        }
        #endregion Constructor




        #region structure

        /// <summary>
        /// Builds one consignment holding every listing row, each with its client rows, and writes
        /// it to a single file. Any exception is logged and passed on to the caller; the listings are
        /// flagged and the file recorded only once the file is written and valid.
        /// </summary>
        public void Create(BTWintralistingDataSet.AangeverRow aangever, BTWintralistingDataSet.BTWintralistingDataTable bTWListings)
        {
            try
            {
                IntraConsignment intraConsignment = new IntraConsignment();
                // Listing count and array length both come from bTWListings.Count.
                intraConsignment.IntraListingsNbr = bTWListings.Count.ToString();
                Representative_Type representative = BuildRepresentative(aangever);
                if (representative != null)
                    intraConsignment.Representative = representative;
                // Local time to the second, also used in the file name, so a second run within the
                // same second overwrites the first file.
                intraConsignment.RepresentativeReference = DateTime.Now.ToString("yyyyMMddHHmmss");

                intraConsignment.IntraListing = new IntraListing_Type[bTWListings.Count];

                // Placeholder: replaced by the first listing's number, then by a non-empty
                // declarant number, and used only for the file name.
                BtwNumber aangeverNr = new BtwNumber("");
                int i = 0;
                foreach (BTWintralistingDataSet.BTWintralistingRow btwListing in bTWListings)
                {
                    // One controller call per listing, keyed on its BTWintralistingID; a failure
                    // here aborts the whole consignment.
                    BTWintralistingDataSet.BTWintralistingDetailDataTable detailDT = DataController.GetBtwIntralistingDetail(btwListing.BTWintralistingID);
                    if (i == 0)
                        aangeverNr = new BtwNumber(btwListing.BTWnr);
                    IntraListing_Type listing = BuildListing(i + 1, btwListing);
                    listing.ClientsNbr = detailDT.Count.ToString();
                    // AmountSum starts at zero and grows by each client's already rounded Amount,
                    // e.g. clients of 10.005 and 5.5 add 10.00 and 5.50 for 15.50. A listing
                    // without details keeps ClientsNbr "0" and no IntraClient array.
                    listing.AmountSum = 0;
                    if (detailDT.Count > 0)
                    {
                        int j = 0;
                        // The client array is sized from the detail count before the loop, and j
                        // fills it in the table's row order.
                        listing.IntraClient = new IntraClient_Type[detailDT.Count];
                        foreach (BTWintralistingDataSet.BTWintralistingDetailRow btwlistingDetail in detailDT)
                        {
                            IntraClient_Type client = BuildClient(btwlistingDetail, j + 1);
                            listing.IntraClient[j] = client;
                            listing.AmountSum += client.Amount;
                            j++;
                        }
                    }
                    intraConsignment.IntraListing[i] = listing;
                    i++;
                }

                // Read only after all listings are built, so a bad row fails before the path is
                // looked up.
                string xmlPath = Config.Instance.XmlPath;
                if (aangever.BTWnr_aangever != null && aangever.BTWnr_aangever != "")
                    aangeverNr = new BtwNumber(aangever.BTWnr_aangever);
                string aangeverNrDigits = aangeverNr.GetBtwNrDigits();


                BTWintralistingXmlBuilder xmlBuilder = new BTWintralistingXmlBuilder(intraConsignment);
                // Same naming as the declaration file: trailing backslashes and whitespace are
                // trimmed, then "\BtwIntralisting-<digits>-<reference>.xml" is appended.
                string filetoPath = xmlPath.TrimEnd('\\', '\t', '\n', '\r') + @"\BtwIntralisting-" + aangeverNrDigits + @"-" + intraConsignment.RepresentativeReference + @".xml";
                // FileMode.Create replaces a file of the same name; a file created here stays if
                // Build or Validate throws, but the listings are then not flagged.
                using (FileStream fs = new FileStream(filetoPath, FileMode.Create, FileAccess.ReadWrite))
                {
                    xmlBuilder.Build(fs);
                    // Takes the still-open stream, so it has to sit after Build, inside the using.
                    xmlBuilder.Validate(fs);
                }
                // Only the listing rows are flagged, not their detail rows, and only in memory;
                // nothing here saves them.
                foreach (BTWintralistingDataSet.BTWintralistingRow btwListing in bTWListings)
                    btwListing.Verwerkt = true;
                aangever.LaatsteAangifteBestand = filetoPath;

            }
            catch (Exception e)
            {
                // Client errors reach this log a second time, since BuildClient logs before
                // rethrowing.
                LogDordarel.Instance.Write(e.Message);
                throw;
            }

        }

        /// <summary>
        /// Returns null when the declarant row has no number. Otherwise each field is copied
        /// without a null or empty check, issuedBy and CountryCode both take the number's first two
        /// characters, and Phone keeps only characters char.IsNumber accepts.
        /// </summary>
        private Representative_Type BuildRepresentative(BTWintralistingDataSet.AangeverRow aangever)
        {
            if (aangever.BTWnr_aangever == null || aangever.BTWnr_aangever == "")
                return null;
            BtwNumber btwNr = new BtwNumber(aangever.BTWnr_aangever);

            Representative_Type representative = new Representative_Type();
            representative.RepresentativeID = new RepresentativeID_Type()
            {
                identificationType = RepresentativeIDType_Type.TIN,
                issuedBy = btwNr.GetBtwNr_IsoCode(),
                Value = btwNr.GetBtwNrDigits(),
            };
            representative.Name = aangever.Naam;
            representative.Street = aangever.Adres;
            representative.PostCode = aangever.Postnr;
            representative.City = aangever.Gemeente;
            representative.CountryCode = btwNr.GetBtwNr_IsoCode();
            representative.EmailAddress = aangever.eMail;
            representative.Phone = aangever.Telefoonnr.Where(el => char.IsNumber(el)).Aggregate("", (current, c) => current + c);


            return representative;
        }

        /// <summary>
        /// recNum becomes the SequenceNumber, and each declarant field is set only when its column
        /// is neither null nor empty. A missing or ambiguous period throws from BuildPeriode and
        /// stops the whole Create call.
        /// </summary>
        private IntraListing_Type BuildListing(int recNum, BTWintralistingDataSet.BTWintralistingRow btwListing)
        {
            // IntraListing

            BtwNumber btwNr = new BtwNumber(btwListing.BTWnr);


            IntraListing_Type listing = new IntraListing_Type();
            if (!btwListing.IsReferentieOntvangstbewijsNull() && btwListing.ReferentieOntvangstbewijs != "")
                listing.ReplacedIntraListing = btwListing.ReferentieOntvangstbewijs;
            Declarant_Type declarant = new Declarant_Type()
            {
                VATNumber = btwNr.GetBtwNrDigits()
            };
            if (!btwListing.IsNaamNull() && btwListing.Naam != "")
                declarant.Name = btwListing.Naam;
            if (!btwListing.IsAdresNull() && btwListing.Adres != "")
                declarant.Street = btwListing.Adres;
            if (!btwListing.IsPostnrNull() && btwListing.Postnr != "")
                declarant.PostCode = btwListing.Postnr;
            if (!btwListing.IsGemeenteNull() && btwListing.Gemeente != "")
                declarant.City = btwListing.Gemeente;
            if (btwNr != null)
                declarant.CountryCode = btwNr.GetBtwNr_IsoCode();
            if (!btwListing.IseMailNull() && btwListing.eMail != "")
                declarant.EmailAddress = btwListing.eMail;
            if (!btwListing.IsTelefoonnrNull() && btwListing.Telefoonnr != "")
            {
                declarant.Phone = btwListing.Telefoonnr.Where(el => char.IsNumber(el)).Aggregate("", (current, c) => current + c);
            }
            listing.Declarant = declarant;
            listing.Period = BuildPeriode(btwListing);
            listing.Comment = btwListing.Comment;
            listing.SequenceNumber = recNum.ToString();


            return listing;
        }

        /// <summary>
        /// Exactly one of quarter (1 to 4) or month (1 to 12) must qualify, and out-of-range values
        /// count as absent; e.g. Maand 13 with Kwartaal 4 gives quarter 4. A year is required, and
        /// because it is converted to an unsigned value, a negative year throws OverflowException.
        /// </summary>
        private IntraPeriod_Type BuildPeriode(BTWintralistingDataSet.BTWintralistingRow row)
        {
            IntraPeriod_Type IntraPeriod = new IntraPeriod_Type();
            int voldoet = 0;
            if (!row.IsKwartaalNull() && row.Kwartaal >= 1 && row.Kwartaal <= 4) {
                voldoet++;
                IntraPeriod.Item = row.Kwartaal.ToString();
                IntraPeriod.ItemElementName = ItemChoiceType.Quarter;
            }
            if (!row.IsMaandNull() && row.Maand >= 1 && row.Maand <= 12)
            {
                voldoet++;
                IntraPeriod.Item = row.Maand.ToString();
                IntraPeriod.ItemElementName = ItemChoiceType.Month;
            }
            if (voldoet == 0)
                throw new ArgumentException("Intralisting bevat geen kwartaal of maand");
            else if (voldoet == 2)
                throw new ArgumentException("Intralisting bevat zowel kwartaal als maand");

            if (!row.IsJaarNull())
                IntraPeriod.Year = Convert.ToUInt64(row.Jaar);
            else
                throw new ArgumentException("Intralisting bevat geen jaar");

            return IntraPeriod;
        }

        /// <summary>
        /// i is the 1-based position within its listing and restarts at 1 for each listing. A country
        /// or code that is not a member of its list is logged and passed on, so no client is written
        /// with a default in its place.
        /// </summary>
        private IntraClient_Type BuildClient(BTWintralistingDataSet.BTWintralistingDetailRow btwlistingDetail, int i)
        {
            IntraClient_Type client = new IntraClient_Type();
            // The client's number is normalised too, so "de.123-456" yields prefix "DE" and digits
            // "123456".
            BtwNumber btwNr = new BtwNumber(btwlistingDetail.BTWnr);
            client.SequenceNumber = i.ToString();
            IntraClientVATNumber_Type vatnr = new IntraClientVATNumber_Type();
            vatnr.Value = btwNr.GetBtwNrDigits();
            try
            {
                // BtwNumber upper-cases the prefix, which matters because Enum.Parse is
                // case-sensitive here. IsDefined turns away a numeric prefix such as "01", which
                // Enum.Parse would take as a number.
                if (!Enum.IsDefined(typeof(MSCountryCodeExclBE), btwNr.GetBtwNr_IsoCode()))
                    throw new ArgumentException("Intralisting klant heeft geen landcode van een andere lidstaat: " + btwNr);
                vatnr.issuedBy = (MSCountryCodeExclBE)Enum.Parse(typeof(MSCountryCodeExclBE), btwNr.GetBtwNr_IsoCode());
            }
            catch (Exception e)
            {
                LogDordarel.Instance.Write(e.Message);
                throw;
            }
            client.CompanyVATNumber = vatnr;
            // Rounded to two places with banker's rounding; this is the value Create adds into
            // AmountSum.
            if (!btwlistingDetail.IsOmzetNull())
                client.Amount = Decimal.Round((Decimal)btwlistingDetail.Omzet, 2);
            try
            {
                // A null Code leaves Code unset; the parse is case-sensitive.
                if (!btwlistingDetail.IsCodeNull())
                    client.Code = (IntraCode)Enum.Parse(typeof(IntraCode), btwlistingDetail.Code);
            }
            catch (Exception e)
            {
                LogDordarel.Instance.Write(e.Message);
                throw;
            }


            return client;
        }



        #endregion structure
    }
}
