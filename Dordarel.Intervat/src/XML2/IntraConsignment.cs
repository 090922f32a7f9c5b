/*
 * Maps an intra-community client listing consignment to XML. A consignment holds listings, and
 * each listing has a declarant, a period and client entries, each with a foreign VAT number, a
 * code and an amount. BTWintralistingXmlBuilder binds the model to the intra namespace and to
 * IntraConsignment.xsd.
 */
using System.Xml.Serialization;

namespace Dordarel.Intervat.XML2
{
    [XmlRoot(Namespace = IntervatXmlBuilder.IntraConsignmentNamespace)]
    [XmlType(AnonymousType = true, Namespace = IntervatXmlBuilder.IntraConsignmentNamespace)]
    public class IntraConsignment
    {
        public Representative_Type Representative;
        public string RepresentativeReference;
        [XmlElement("IntraListing")]
        public IntraListing_Type[] IntraListing;
        [XmlAttribute(DataType = "positiveInteger")]
        public string IntraListingsNbr;
    }

    [XmlType(Namespace = IntervatXmlBuilder.IntraConsignmentNamespace)]
    public class IntraListing_Type
    {
        public string ReplacedIntraListing;
        public Declarant_Type Declarant;
        public IntraPeriod_Type Period;
        /// <summary>
        /// The clients are repeated directly inside the listing, with no wrapper element.
        /// </summary>
        [XmlElement("IntraClient")]
        public IntraClient_Type[] IntraClient;
        public string Comment;
        [XmlAttribute(DataType = "positiveInteger")]
        public string SequenceNumber;
        /// <summary>
        /// Neither ClientsNbr nor AmountSum is computed here from IntraClient, so the caller must
        /// keep them in step with the array.
        /// </summary>
        [XmlAttribute(DataType = "positiveInteger")]
        public string ClientsNbr;
        /// <summary>
        /// This is a decimal value type, so the attribute is always written and reads 0 when unset.
        /// </summary>
        [XmlAttribute]
        public decimal AmountSum;
    }

    [XmlType(Namespace = IntervatXmlBuilder.IntraConsignmentNamespace)]
    public class IntraPeriod_Type
    {
        /// <summary>
        /// This works the same way as the VAT period: ItemElementName picks whether Item is written
        /// as &lt;Month&gt; or &lt;Quarter&gt;.
        /// </summary>
        [XmlElement("Month", typeof(string), DataType = "integer")]
        [XmlElement("Quarter", typeof(string), DataType = "integer")]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item;
        [XmlIgnore]
        public ItemChoiceType ItemElementName;
        public ulong Year;
    }

    [XmlType(Namespace = IntervatXmlBuilder.IntraConsignmentNamespace)]
    public class IntraClient_Type
    {
        public IntraClientVATNumber_Type CompanyVATNumber;
        public IntraCode Code;
        public decimal Amount;
        [XmlAttribute(DataType = "positiveInteger")]
        public string SequenceNumber;
    }

    [XmlType(Namespace = IntervatXmlBuilder.IntraConsignmentNamespace)]
    public class IntraClientVATNumber_Type
    {
        /// <summary>
        /// The country code is written by member name, for example DE gives issuedBy="DE"; BE has
        /// no member.
        /// </summary>
        [XmlAttribute]
        public MSCountryCodeExclBE issuedBy;
        [XmlText]
        public string Value;
    }

    [XmlType(Namespace = IntervatXmlBuilder.IntraConsignmentNamespace)]
    public enum MSCountryCodeExclBE { AT, BG, CY, CZ, DK, EE, FI, FR, DE, EL, HU, IE, IT, LV, LT, LU, MT, NL, PL, PT, RO, SK, SI, ES, SE, GB, MC, HR }

    [XmlType(Namespace = IntervatXmlBuilder.IntraConsignmentNamespace)]
    public enum IntraCode { L, S, T }

    public class BTWintralistingXmlBuilder : IntervatXmlBuilder
    {
        public BTWintralistingXmlBuilder(IntraConsignment intraConsignment) : base(intraConsignment, IntraConsignmentNamespace, "IntraConsignment.xsd")
        {
        }
    }
}
