/*
 * Holds per-service message counts as strings and provides two non-generic comparers for sorting.
 * One orders statistics by total message count, largest first; the other orders messages by send
 * time, oldest first.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace BriteLin
{
    class ClassStatXServizio
    {
        public String Account_id { get; set; }
        public String Service_Name { get; set; }
        public String MsgTotali { get; set; }
        public String MsgTotMese { get; set; }
        public String MsgTotOggi { get; set; }
    }

    class CompareStatXServizio : IComparer
    {
        public CompareStatXServizio() { }

        public int Compare(object pFirstObject, object pObjectToCompare)
        {

            if (pFirstObject is ClassStatXServizio)
            {
                // Swapping the operands gives descending order: totals "12" and "5" parse to 12
                // and 5, so the 12 entry sorts first. A null total converts to 0, and non-numeric
                // text throws.
                return Convert.ToInt32(((ClassStatXServizio)pObjectToCompare).MsgTotali).CompareTo(Convert.ToInt32(((ClassStatXServizio)pFirstObject).MsgTotali));
            }
            else return 0;
        }
    }

    class CompareMessaggio : IComparer
    {
        public CompareMessaggio() { }

        public int Compare(object pFirstObject, object pObjectToCompare)
        {

            if (pFirstObject is ClassMessaggio)
            {
                // An earlier SMSTime gives a negative result, so messages sort oldest first.
                return DateTime.Compare(((ClassMessaggio)pFirstObject).SMSTime, ((ClassMessaggio)pObjectToCompare).SMSTime);
            }
            else return 0;
        }
    }
}
