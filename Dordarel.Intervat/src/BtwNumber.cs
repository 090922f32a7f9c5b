/*
 * Holds one VAT number, normalised once when constructed, and splits it into its first two
 * characters and the rest, which the XML builders place in separate fields.
 */
using System;

namespace Dordarel.Intervat
{
    public class BtwNumber
    {
        #region Properties
        private string btwNr;
        private string BtwNr
        {
            get { return btwNr; }
            set { btwNr = FilterBtwNr(value); }
        }

        #endregion Properties



        #region Constructor

        public BtwNumber(string btwNr)
        {
            BtwNr = btwNr;
        }


        

        #endregion Constructor


        #region Public methods

        public string GetBtwNrDigits() {
            return btwNr.Substring(2);
        }

        public string GetBtwNr_IsoCode() {
            return btwNr.Substring(0, 2);
        }

        public override string ToString()
        {
            return btwNr;
        }

        #endregion Public methods

        /// <summary>
        /// Null and empty pass through unchanged; otherwise the value needs at least two
        /// characters, e.g. "nl12.34-5" becomes "NL12345".
        /// </summary>
        private string FilterBtwNr(string value) {
            if (value == null) return null;
            if (value == "") return "";
            return value.Substring(0, 2).ToUpper() + value.Substring(2).Replace(".", "").Replace("-", "");
        }
    }
}
