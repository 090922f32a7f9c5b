/*
 * Maps a VAT return consignment to XML. A consignment holds declarations, and each declaration has
 * a declarant, a period, amounts keyed by grid number and the YES/NO answers.
 * BtwAangifteXmlBuilder binds the model to the VAT namespace and to VATConsignment.xsd.
 */
using System.Xml.Serialization;

namespace Dordarel.Intervat.XML
{
    [XmlRoot(Namespace = IntervatXmlBuilder.VATConsignmentNamespace)]
    [XmlType(AnonymousType = true, Namespace = IntervatXmlBuilder.VATConsignmentNamespace)]
    public class VATConsignment
    {
        public Representative_Type Representative;
        public string RepresentativeReference;
        /// <summary>
        /// Each declaration is written as a repeated VATDeclaration element directly under the
        /// root, with no wrapper.
        /// </summary>
        [XmlElement("VATDeclaration")]
        public VATDeclaration_Type[] VATDeclaration;
        /// <summary>
        /// The string is written as it stands; only schema validation checks that it is an integer
        /// of 1 or more, and nothing here derives it from the array length.
        /// </summary>
        [XmlAttribute(DataType = "positiveInteger")]
        public string VATDeclarationsNbr;
    }

    [XmlType(Namespace = IntervatXmlBuilder.VATConsignmentNamespace)]
    public class VATDeclaration_Type
    {
        public string ReplacedVATDeclaration;
        public Declarant_Type Declarant;
        public VATPeriod_Type Period;
        /// <summary>
        /// Unlike VATDeclaration, this array is written as one Data element that wraps one Amount
        /// element per entry.
        /// </summary>
        [XmlArrayItem("Amount", IsNullable = false)]
        public Data_TypeAmount[] Data;
        /// <summary>
        /// Because this is a value type, it is always written; when unset it holds the first
        /// member, so it is written as YES.
        /// </summary>
        public YesNo_Type ClientListingNihil;
        public VATDeclaration_TypeAsk Ask;
        public string Comment;
        [XmlAttribute(DataType = "positiveInteger")]
        public string SequenceNumber;
    }

    [XmlType(Namespace = IntervatXmlBuilder.VATConsignmentNamespace)]
    public class VATPeriod_Type
    {
        /// <summary>
        /// The serializer takes the element name from ItemElementName, for example Quarter with
        /// Item "3" gives &lt;Quarter&gt;3&lt;/Quarter&gt;.
        /// </summary>
        [XmlElement("Month", typeof(string), DataType = "integer")]
        [XmlElement("Quarter", typeof(string), DataType = "integer")]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item;
        [XmlIgnore]
        public ItemChoiceType ItemElementName;
        public ulong Year;
    }

    [XmlType(AnonymousType = true, Namespace = IntervatXmlBuilder.VATConsignmentNamespace)]
    public class Data_TypeAmount
    {
        /// <summary>
        /// The attribute text comes from the XmlEnum names below, for example Item54 is written as
        /// GridNumber="54".
        /// </summary>
        [XmlAttribute]
        public GridNumberCode GridNumber;
        [XmlText]
        public decimal Value;
    }

    [XmlType(Namespace = IntervatXmlBuilder.VATConsignmentNamespace)]
    public enum GridNumberCode
    {
        /// <summary>
        /// Only these 30 codes can be written or read; a grid number not listed here has no member.
        /// </summary>
        [XmlEnum("0")] Item0, [XmlEnum("1")] Item1, [XmlEnum("2")] Item2, [XmlEnum("3")] Item3,
        [XmlEnum("44")] Item44, [XmlEnum("45")] Item45, [XmlEnum("46")] Item46, [XmlEnum("47")] Item47,
        [XmlEnum("48")] Item48, [XmlEnum("49")] Item49, [XmlEnum("54")] Item54, [XmlEnum("55")] Item55,
        [XmlEnum("56")] Item56, [XmlEnum("57")] Item57, [XmlEnum("59")] Item59, [XmlEnum("61")] Item61,
        [XmlEnum("62")] Item62, [XmlEnum("63")] Item63, [XmlEnum("64")] Item64, [XmlEnum("71")] Item71,
        [XmlEnum("72")] Item72, [XmlEnum("81")] Item81, [XmlEnum("82")] Item82, [XmlEnum("83")] Item83,
        [XmlEnum("84")] Item84, [XmlEnum("85")] Item85, [XmlEnum("86")] Item86, [XmlEnum("87")] Item87,
        [XmlEnum("88")] Item88, [XmlEnum("91")] Item91,
    }

    [XmlType(Namespace = IntervatXmlBuilder.VATConsignmentNamespace)]
    public enum YesNo_Type { YES, NO }

    [XmlType(AnonymousType = true, Namespace = IntervatXmlBuilder.VATConsignmentNamespace)]
    public class VATDeclaration_TypeAsk
    {
        /// <summary>
        /// Both attributes are value types and are always written; an unset one reads YES.
        /// </summary>
        [XmlAttribute]
        public YesNo_Type Restitution;
        [XmlAttribute]
        public YesNo_Type Payment;
    }

    public class BtwAangifteXmlBuilder : IntervatXmlBuilder
    {
        /// <summary>
        /// The constructor binds the VAT return model to its namespace and to the schema resource
        /// name that Validate loads.
        /// </summary>
        public BtwAangifteXmlBuilder(VATConsignment vATConsignment) : base(vATConsignment, VATConsignmentNamespace, "VATConsignment.xsd")
        {
        }
    }
}
