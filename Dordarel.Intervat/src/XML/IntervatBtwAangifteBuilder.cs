/*
 * Turns a declarant row and a table of VAT declaration rows into one VATConsignment and writes it
 * as a single XML file under the configured XML path. Create drives the flow: it builds an
 * optional representative, then one declaration per row with its period, grid amounts and
 * requests. It then hands the consignment to BtwAangifteXmlBuilder, which writes and validates it
 * through the same open stream. Only after both succeed are the rows marked as processed and the
 * file path stored on the declarant row. Numbers are normalised through BtwNumber, and every
 * failure is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.Xml.Schema;

using Dordarel.OleDbData;
using Dordarel.OleDbData.BTWaangifteDataSetTableAdapters;



using Dordarel.Configuration;

namespace Dordarel.Intervat.XML
{
    public class IntervatBtwAangifteBuilder
    {
        #region Fields and Properties
        private BtwAangifteDataController dataController;

        /// <summary>
        /// Set only by the constructor; the private setter rejects null, so every later use can
        /// rely on a controller being present.
        /// </summary>
        public BtwAangifteDataController DataController
        {
            get { return dataController; }
            private set
            {
                if (value == null)
                    throw new ArgumentNullException("BTW-aangifte DataController cannot be null");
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
        public IntervatBtwAangifteBuilder(BtwAangifteDataController dataController)
        {
            // Goes through the property so the null check applies.
            DataController = dataController;
        }
        #endregion Constructor






        #region structure

        /// <summary>
        /// Builds one consignment holding every row of btwAangiften and writes it to a single file.
        /// Any exception, including the period checks, is logged and passed on to the caller. The
        /// rows are flagged and the file recorded only once the file is written and valid.
        /// </summary>
        public void Create(BTWaangifteDataSet.AangeverRow aangever, BTWaangifteDataSet.BTWaangifteDataTable btwAangiften)
        {
            try
            {
                VATConsignment vATConsignment = new VATConsignment();
                // The count and the array below share btwAangiften.Count; an empty table gives "0"
                // and an empty array.
                vATConsignment.VATDeclarationsNbr = btwAangiften.Count.ToString();

                // Null when the declarant row has no number of its own, in which case
                // Representative stays unset.
                Representative_Type representative = BuildRepresentative(aangever);
                if (representative != null)
                    vATConsignment.Representative = representative;
                // A local time stamp to the second that also forms part of the file name, so two
                // runs within the same second aim at the same path and the later one overwrites
                // the file.
                vATConsignment.RepresentativeReference = DateTime.Now.ToString("yyyyMMddHHmmss");

                vATConsignment.VATDeclaration = new VATDeclaration_Type[btwAangiften.Count];

                // Placeholder for the number used in the file name: the first row's number
                // replaces it, and a non-empty declarant number replaces that in turn.
                BtwNumber aangeverNr = new BtwNumber("");
                int i = 0;
                foreach (BTWaangifteDataSet.BTWaangifteRow aangifte in btwAangiften)
                {
                    if (i == 0)
                        aangeverNr = new BtwNumber(aangifte.BTWnr);
                    // Sequence numbers are 1-based and follow the table's row order.
                    vATConsignment.VATDeclaration[i] = BuildVATDeclaration(i + 1, aangifte);
                    i++;
                }


                string xmlPath = Config.Instance.XmlPath;
                BtwAangifteXmlBuilder xmlBuilder = new BtwAangifteXmlBuilder(vATConsignment);

                // The declarant's own number wins over the first row's for the file name, matching
                // the Representative built above.
                if (aangever.BTWnr_aangever != null && aangever.BTWnr_aangever != "")
                    aangeverNr = new BtwNumber(aangever.BTWnr_aangever);
                string aangeverNrDigits = aangeverNr.GetBtwNrDigits();
                // TrimEnd strips trailing backslashes and whitespace so exactly one backslash
                // joins the parts; e.g. XmlPath "D:\xml\" and digits "12345" give
                // "D:\xml\BtwAangifte-12345-<reference>.xml".
                string fileToPath = xmlPath.TrimEnd('\\', '\t', '\n', '\r') + @"\BtwAangifte-" + aangeverNrDigits + "-" + vATConsignment.RepresentativeReference + @".xml";
                // FileMode.Create replaces any existing file of that name; a file created here is
                // not removed if Build or Validate throws, but the rows below are then left
                // unflagged.
                using (FileStream fs = new FileStream(fileToPath, FileMode.Create, FileAccess.ReadWrite))
                {
                    xmlBuilder.Build(fs);
                    // Takes the still-open stream, so it has to sit after Build, inside the using.
                    xmlBuilder.Validate(fs);
                }
                // Reached only when writing and validating succeeded; the flags and the path are
                // set on the in-memory rows, and nothing in this method saves them.
                foreach (BTWaangifteDataSet.BTWaangifteRow aangifte in btwAangiften)
                    aangifte.Verwerkt = true;
                aangever.LaatsteAangifteBestand = fileToPath;


            }
            catch (Exception e)
            {
                // Only the message is logged; throw; passes on the original exception with its
                // stack trace.
                LogDordarel.Instance.Write(e.Message);
                throw;
            }
            
        }

        /// <summary>
        /// Returns null when the declarant row has no number. Unlike the declarant fields below,
        /// each value is copied without a null or empty check, and issuedBy and CountryCode both
        /// take the number's first two characters.
        /// </summary>
        private Representative_Type BuildRepresentative(BTWaangifteDataSet.AangeverRow aangever) {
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
            // Keeps only characters char.IsNumber accepts, e.g. "+32 (0)9/12" becomes "320912".
            representative.Phone = aangever.Telefoonnr.Where(el => char.IsNumber(el)).Aggregate("", (current, c) => current + c);


            return representative;
        }

        /// <summary>
        /// Builds one declaration from a row: recNum becomes its SequenceNumber, and the row's
        /// number gives the declarant's VATNumber and CountryCode. Each optional declarant field is
        /// set only when its column is neither null nor empty, so blank text leaves the field unset
        /// rather than empty.
        /// </summary>
        private VATDeclaration_Type BuildVATDeclaration(int recNum, BTWaangifteDataSet.BTWaangifteRow btwAangifte)
        {
            BtwNumber btwNr = new BtwNumber(btwAangifte.BTWnr);

            VATDeclaration_Type vATDeclaration = new VATDeclaration_Type();
            if (!btwAangifte.IsReferentieOntvangstbewijsNull() && btwAangifte.ReferentieOntvangstbewijs != "")
                vATDeclaration.ReplacedVATDeclaration = btwAangifte.ReferentieOntvangstbewijs;
            Declarant_Type declarant = new Declarant_Type()
            {
                VATNumber = btwNr.GetBtwNrDigits()
            };
            if (!btwAangifte.IsNaamNull() && btwAangifte.Naam != "")
                declarant.Name = btwAangifte.Naam;
            if (!btwAangifte.IsAdresNull() && btwAangifte.Adres != "")
                declarant.Street = btwAangifte.Adres;
            if (!btwAangifte.IsPostnrNull() && btwAangifte.Postnr != "")
                declarant.PostCode = btwAangifte.Postnr;
            if (!btwAangifte.IsGemeenteNull() && btwAangifte.Gemeente != "")
                declarant.City = btwAangifte.Gemeente;
            if (btwNr != null)
                declarant.CountryCode = btwNr.GetBtwNr_IsoCode();
            if (!btwAangifte.IseMailNull() && btwAangifte.eMail != "")
                declarant.EmailAddress = btwAangifte.eMail;
            if (!btwAangifte.IsTelefoonnrNull() && btwAangifte.Telefoonnr != "")
            {
                declarant.Phone = btwAangifte.Telefoonnr.Where(el => char.IsNumber(el)).Aggregate("", (current, c) => current + c);
            }
            vATDeclaration.Declarant = declarant;
            // BuildPeriode throws on a missing or ambiguous period, which aborts the whole Create
            // call, so one bad row stops the file from being written.
            vATDeclaration.Period = BuildPeriode(btwAangifte);
            vATDeclaration.Data = BuildData(btwAangifte);
            // NO is the default when the column is null.
            vATDeclaration.ClientListingNihil = YesNo_Type.NO;
            if (!btwAangifte.IsClientListingNihilNull())
                vATDeclaration.ClientListingNihil = btwAangifte.ClientListingNihil ? YesNo_Type.YES : YesNo_Type.NO;
            vATDeclaration.Ask = BuildAsk(btwAangifte);
            vATDeclaration.Comment = btwAangifte.Comment;
            vATDeclaration.SequenceNumber = recNum.ToString();

            return vATDeclaration;
        }

        /// <summary>
        /// Exactly one of quarter (1 to 4) or month (1 to 12) must qualify, and out-of-range values
        /// count as absent. E.g. Kwartaal 5 with Maand 3 yields month 3, Kwartaal 2 with Maand 3
        /// throws, and neither throws.
        /// </summary>
        private VATPeriod_Type BuildPeriode(BTWaangifteDataSet.BTWaangifteRow btwAangifte)
        {
            VATPeriod_Type vATPeriod = new VATPeriod_Type();
            int voldoet = 0;
            if (!btwAangifte.IsKwartaalNull() && btwAangifte.Kwartaal >= 1 && btwAangifte.Kwartaal <= 4) {
                voldoet++;
                vATPeriod.Item = btwAangifte.Kwartaal.ToString();
                vATPeriod.ItemElementName = ItemChoiceType.Quarter;
            }
            if (!btwAangifte.IsMaandNull() && btwAangifte.Maand >= 1 && btwAangifte.Maand <= 12) {
                voldoet++;
                vATPeriod.Item = btwAangifte.Maand.ToString();
                vATPeriod.ItemElementName = ItemChoiceType.Month;
            }
            if (voldoet == 0)
                throw new ArgumentException("BTW-aangifte bevat geen kwartaal of maand");
            else if(voldoet == 2)
                throw new ArgumentException("BTW-aangifte bevat zowel kwartaal als maand");
            
            // Converted to an unsigned value, so a negative year throws OverflowException.
            if(!btwAangifte.IsJaarNull())
                vATPeriod.Year = Convert.ToUInt64(btwAangifte.Jaar);
            else
                throw new ArgumentException("BTW-aangifte bevat geen jaar");

            return vATPeriod;
        }

        /// <summary>
        /// Both requests default to NO and become YES only when their column holds true.
        /// </summary>
        private VATDeclaration_TypeAsk BuildAsk(BTWaangifteDataSet.BTWaangifteRow btwAangifte)
        {
            VATDeclaration_TypeAsk ask = new VATDeclaration_TypeAsk();

            ask.Restitution = YesNo_Type.NO;
            ask.Payment = YesNo_Type.NO;

            if (!btwAangifte.IsTerugbetalingNull())
                ask.Restitution = btwAangifte.Terugbetaling ? YesNo_Type.YES : YesNo_Type.NO;
            if (!btwAangifte.IsBetaalformulierenNull())
                ask.Payment = btwAangifte.Betaalformulieren ? YesNo_Type.YES : YesNo_Type.NO;
            return ask;
        }

        /// <summary>
        /// Adds one amount per non-null grid column, in this fixed order; null columns are left out
        /// rather than written as zero.
        /// </summary>
        private Data_TypeAmount[] BuildData(BTWaangifteDataSet.BTWaangifteRow btwAangifte)
        {
            List<Data_TypeAmount> data = new List<Data_TypeAmount>();

            if(!btwAangifte.IsD0Null())
                BuildDataAmount(data, GridNumberCode.Item0, btwAangifte.D0   );
            if (!btwAangifte.IsD1Null())
                BuildDataAmount(data, GridNumberCode.Item1, btwAangifte.D1   );
            if (!btwAangifte.IsD2Null())
                BuildDataAmount(data, GridNumberCode.Item2, btwAangifte.D2   );
            if (!btwAangifte.IsD3Null())
                BuildDataAmount(data, GridNumberCode.Item3, btwAangifte.D3 );
            if (!btwAangifte.IsD44Null())
                BuildDataAmount(data, GridNumberCode.Item44, btwAangifte.D44);
            if (!btwAangifte.IsD45Null())
                BuildDataAmount(data, GridNumberCode.Item45, btwAangifte.D45);
            if (!btwAangifte.IsD46Null())
                BuildDataAmount(data, GridNumberCode.Item46, btwAangifte.D46);
            if (!btwAangifte.IsD47Null())
                BuildDataAmount(data, GridNumberCode.Item47, btwAangifte.D47);
            if (!btwAangifte.IsD48Null())
                BuildDataAmount(data, GridNumberCode.Item48, btwAangifte.D48);
            if (!btwAangifte.IsD49Null())
                BuildDataAmount(data, GridNumberCode.Item49, btwAangifte.D49);
            if (!btwAangifte.IsD54Null())
                BuildDataAmount(data, GridNumberCode.Item54, btwAangifte.D54);
            if (!btwAangifte.IsD55Null())
                BuildDataAmount(data, GridNumberCode.Item55, btwAangifte.D55);
            if (!btwAangifte.IsD56Null())
                BuildDataAmount(data, GridNumberCode.Item56, btwAangifte.D56);
            if (!btwAangifte.IsD57Null())
                BuildDataAmount(data, GridNumberCode.Item57, btwAangifte.D57);
            if (!btwAangifte.IsD59Null())
                BuildDataAmount(data, GridNumberCode.Item59, btwAangifte.D59);
            if (!btwAangifte.IsD61Null())
                BuildDataAmount(data, GridNumberCode.Item61, btwAangifte.D61);
            if (!btwAangifte.IsD62Null())
                BuildDataAmount(data, GridNumberCode.Item62, btwAangifte.D62);
            if (!btwAangifte.IsD63Null())
                BuildDataAmount(data, GridNumberCode.Item63, btwAangifte.D63);
            if (!btwAangifte.IsD64Null())
                BuildDataAmount(data, GridNumberCode.Item64, btwAangifte.D64);
            // 71 and 72 exclude each other: when D71 is non-null, D72 is skipped even if it holds
            // a value.
            if (!btwAangifte.IsD71Null())
                BuildDataAmount(data, GridNumberCode.Item71, btwAangifte.D71);
            else if (!btwAangifte.IsD72Null())
                BuildDataAmount(data, GridNumberCode.Item72, btwAangifte.D72);
            if (!btwAangifte.IsD81Null())
                BuildDataAmount(data, GridNumberCode.Item81, btwAangifte.D81);
            if (!btwAangifte.IsD82Null())
                BuildDataAmount(data, GridNumberCode.Item82, btwAangifte.D82);
            if (!btwAangifte.IsD83Null())
                BuildDataAmount(data, GridNumberCode.Item83, btwAangifte.D83);
            if (!btwAangifte.IsD84Null())
                BuildDataAmount(data, GridNumberCode.Item84, btwAangifte.D84);
            if (!btwAangifte.IsD85Null())
                BuildDataAmount(data, GridNumberCode.Item85, btwAangifte.D85);
            if (!btwAangifte.IsD86Null())
                BuildDataAmount(data, GridNumberCode.Item86, btwAangifte.D86);
            if (!btwAangifte.IsD87Null())
                BuildDataAmount(data, GridNumberCode.Item87, btwAangifte.D87);
            if (!btwAangifte.IsD88Null())
                BuildDataAmount(data, GridNumberCode.Item88, btwAangifte.D88);
            if (!btwAangifte.IsD91Null())
                BuildDataAmount(data, GridNumberCode.Item91, btwAangifte.D91);

            return data.ToArray();            
        }
        /// <summary>
        /// Casts the double to decimal, which throws OverflowException for NaN, infinity or values
        /// out of decimal range. It then rounds to two places with banker's rounding, the
        /// Decimal.Round default, so 0.125 becomes 0.12 and 0.135 becomes 0.14.
        /// </summary>
        private void BuildDataAmount(List<Data_TypeAmount> datas, GridNumberCode rooster, double waarde)
        {
            Data_TypeAmount data_TypeAmount = new Data_TypeAmount();
            data_TypeAmount.GridNumber = rooster;
            data_TypeAmount.Value = Decimal.Round((Decimal)waarde, 2);
            datas.Add(data_TypeAmount);
        }


        #endregion structure;
    }
}
