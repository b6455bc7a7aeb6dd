/*
 * Holds one fax recipient: a display name, an optional organisation and a fax number. It converts
 * to and from one "@"-separated string such as To@Number or To@Org@Number, and ToString and the
 * string constructor use the same layout. Equals and GetHashCode compare only the name and number,
 * ignoring case and the organisation.
 */
using System;

namespace Brirelix
{
    /// <summary>
    /// Address entry.
    /// </summary>
    public class AddressItem
    {
        private const string ADDRESS_SEPARATOR = "@";

        private string strTo_;  // Display name.
        private string strOrg_; // Organisation (optional).
        private string strNum_; // Fax number.

        /// <summary>
        /// Create an AddressItem from a combined string (ex. "memo@num").
        /// </summary>
        /// <param name="strAddress">address string</param>
        public AddressItem(string strAddress)
        {
            // Parsing uses the first two separators. "Smith @ Acme @ 555" gives To "Smith",
            // Organisation "Acme" and FaxNumber "555", and "Smith@555" leaves Organisation empty.
            // Any further "@" stays inside the number, and a string with no "@" throws
            // ArgumentException.
            int nIndex = strAddress.IndexOf(ADDRESS_SEPARATOR);
            if (nIndex == -1)
            {
                throw new ArgumentException();
            }
            strTo_ = strAddress.Substring(0, nIndex).Trim();
            int nIndex2 = strAddress.IndexOf(ADDRESS_SEPARATOR, nIndex + 1);
            if (nIndex2 == -1)
            {
                strOrg_ = String.Empty;
                strNum_ = strAddress.Substring(nIndex + 1).Trim();
            }
            else
            {
                strOrg_ = strAddress.Substring(nIndex + 1, nIndex2 - nIndex - 1).Trim();
                strNum_ = strAddress.Substring(nIndex2 + 1).Trim();
            }
        }

        public AddressItem(string strTo, string strNum)
        {
            strTo_ = strTo;
            strOrg_ = String.Empty;
            strNum_ = strNum;
        }

        public AddressItem(string strTo, string strOrg, string strNum)
        {
            strTo_ = strTo;
            strOrg_ = strOrg;
            strNum_ = strNum;
        }

        /// <summary>
        /// Compares two instances of AddressItem.
        /// </summary>
        /// <returns>true if equal, false otherwise</returns>
        public override bool Equals(object obj)
        {
            // Reference-equal objects match at once. Otherwise two items are equal when To and
            // FaxNumber match after lower-casing, so "A@1" and "a@1" are equal even with different
            // organisations.
            if (base.Equals(obj)) return true;

            AddressItem ao = obj as AddressItem;
            if (ao == null) return false;

            if (strTo_.ToLower().CompareTo(ao.To.ToLower()) == 0 &&
                strNum_.ToLower().CompareTo(ao.FaxNumber.ToLower()) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Override for Equals method.
        /// </summary>
        public override int GetHashCode()
        {
            // Built from the same lower-cased fields that Equals compares, so equal items produce
            // equal hashes.
            return strTo_.ToLower().GetHashCode() ^ strNum_.ToLower().GetHashCode();
        }

        /// <summary>
        /// Create a string representation of the AddressItem.
        /// </summary>
        /// <returns>string of address details (separated)</returns>
        public override string ToString()
        {
            // The organisation part is left out when it is empty, and the string constructor reads
            // that layout back with an empty organisation.
            if (strOrg_.Length > 0)
            {
                return strTo_ + ADDRESS_SEPARATOR + strOrg_ + ADDRESS_SEPARATOR + strNum_;
            }
            return strTo_ + ADDRESS_SEPARATOR + strNum_;
        }

        public string To
        {
            get { return strTo_; }
        }

        public string Organisation
        {
            get { return strOrg_; }
        }

        public string FaxNumber
        {
            get { return strNum_; }
        }
    }
}
