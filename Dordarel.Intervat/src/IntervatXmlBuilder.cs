/*
 * Serializes a consignment object with XmlSerializer and checks the written XML against two
 * schemas read from embedded resources. A subclass fixes the object, its default namespace and its
 * schema name in the constructor. Build writes to the stream, then Validate rewinds that same
 * stream and reads it through a validating reader, so Validate needs a readable, seekable stream
 * that Build has already filled. The representative, declarant and representative-ID types below
 * sit in the shared InputCommon namespace, so both consignment kinds reuse them under the "ic"
 * prefix that Build declares.
 */
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Dordarel.Intervat
{
    /// <summary>
    /// Writes an Intervat consignment to a stream and validates it against the embedded schemas.
    /// </summary>
    public abstract class IntervatXmlBuilder
    {
        /// <summary>
        /// These are const because attribute arguments such as XmlType(Namespace = ...) need
        /// compile-time constants.
        /// </summary>
        public const string InputCommonNamespace = "http://www.minfin.fgov.be/InputCommon";
        public const string VATConsignmentNamespace = "http://www.minfin.fgov.be/VATConsignment";
        public const string IntraConsignmentNamespace = "http://www.minfin.fgov.be/IntraConsignment";

        /// <summary>
        /// The serializer in Build is made from this object's runtime type, so the XmlRoot on that
        /// type decides the root element.
        /// </summary>
        private object consignment;
        private string consignmentNamespace;
        /// <summary>
        /// This is a manifest resource name and must match the resource name exactly.
        /// </summary>
        private string schema;

        /// <param name="schema">The embedded schema of the consignment, next to InputCommon.xsd.</param>
        protected IntervatXmlBuilder(object consignment, string consignmentNamespace, string schema)
        {
            this.consignment = consignment;
            this.consignmentNamespace = consignmentNamespace;
            this.schema = schema;
        }

        public void Build(Stream stream)
        {
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            // The empty prefix makes the consignment namespace the default one, so its elements
            // are written without a prefix.
            namespaces.Add("", consignmentNamespace);
            namespaces.Add("ic", InputCommonNamespace);
            new XmlSerializer(consignment.GetType()).Serialize(stream, consignment, namespaces);
        }

        /// <summary>
        /// Reads the document back from the start of the stream and throws
        /// XmlSchemaValidationException on the first schema error. The stream stays open.
        /// </summary>
        public void Validate(Stream stream)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas.Add(LoadSchema("InputCommon.xsd"));
            settings.Schemas.Add(LoadSchema(schema));
            // Build leaves the position at the end of what it wrote, so without this rewind the
            // reader would start at the end and see no document; a stream that cannot seek throws
            // NotSupportedException here.
            stream.Position = 0;
            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                // The loop body stays empty because validation happens inside each Read call; with
                // no ValidationEventHandler set, errors surface as exceptions.
                while (reader.Read())
                {
                }
            }
        }

        private static XmlSchema LoadSchema(string name)
        {
            // GetManifestResourceStream returns null for a name that matches no resource.
            using (Stream stream = typeof(IntervatXmlBuilder).Assembly.GetManifestResourceStream(name))
            {
                // Because the handler is null, a malformed schema throws instead of being
                // reported.
                return XmlSchema.Read(stream, null);
            }
        }
    }

    /// <summary>
    /// Fields are written as elements in declaration order, which must follow the schema's sequence
    /// order; null string fields are left out.
    /// </summary>
    [XmlType(Namespace = IntervatXmlBuilder.InputCommonNamespace)]
    public class Representative_Type
    {
        public RepresentativeID_Type RepresentativeID;
        public string Name;
        public string Street;
        public string PostCode;
        public string City;
        public string CountryCode;
        public string EmailAddress;
        public string Phone;
    }

    [XmlType(Namespace = IntervatXmlBuilder.InputCommonNamespace)]
    public class RepresentativeID_Type
    {
        /// <summary>
        /// Enum members are written by name, for example TIN becomes identificationType="TIN".
        /// </summary>
        [XmlAttribute]
        public RepresentativeIDType_Type identificationType;
        [XmlAttribute]
        public string issuedBy;
        [XmlText]
        public string Value;
    }

    [XmlType(Namespace = IntervatXmlBuilder.InputCommonNamespace)]
    public enum RepresentativeIDType_Type { NVAT, TIN, other }

    [XmlType(Namespace = IntervatXmlBuilder.InputCommonNamespace)]
    public class Declarant_Type
    {
        public string VATNumber;
        public string Name;
        public string Street;
        public string PostCode;
        public string City;
        public string CountryCode;
        public string EmailAddress;
        public string Phone;
    }

    /// <summary>
    /// Names the element that a Period's Item is written as.
    /// </summary>
    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType { Month, Quarter }
}
